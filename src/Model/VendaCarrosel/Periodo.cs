/*
 * Sales figures for one carousel period: margin value, quantity and margin percentage, plus
 * display strings. The percentage is converted to decimal and shown with at most two decimals. The
 * value uses the current culture's currency format.
 */
using System;
using System.Globalization;

namespace DRAREZA.Model.VendaCarrosel
{
    public class Periodo
    {
        #region Propriedades

        public double VLMARGEM { get; set; }
        public double QTINSUMO { get; set; }
        public double PCMARGEM { get; set; }
        public string TipoPeriodo { get; set; }

        public string PcMargemFormatted => Convert.ToDecimal(PCMARGEM).ToString("0.##");
        public string ValorMargemFormatted => GetValorMargemFormatted();
        #endregion

        #region Métodos
        /// <summary>
        /// The double is converted to decimal before formatting, so NaN or values beyond decimal's
        /// range throw here instead of producing text.
        /// </summary>
        public string GetValorMargemFormatted()
        {
            if (string.IsNullOrEmpty(VLMARGEM.ToString()))
            {
                return "-";
            }

            return Convert.ToDecimal(VLMARGEM).ToString("C", CultureInfo.CurrentCulture);
        }
        #endregion
    }
}
