/*
 * Per-seller margin row. The seller name is title-cased on read, with null giving an empty string,
 * and the percentage is shown with at most two decimals.
 */
using DRAREZA.Extensions;

namespace DRAREZA.Model
{
    public class VendedorModel
    {
        #region Propriedades

        private string _NMVENDEDOR;
        public string NMVENDEDOR { get => _NMVENDEDOR.FirstCharToUpper(); set => _NMVENDEDOR = value; }
        public double PCMARGEM { get; set; }
        public double QTVENDASTOTAL { get; set; }

        public string PcMargemFormatted => PCMARGEM.ToString("0.##");
        #endregion
    }
}
