/*
 * Per-company margin row inside a VendaModel. The name is title-cased on read, and the percentage
 * is shown with at most two decimals, so 7.0 shows as "7" and 12.5 as "12.5".
 */
using DRAREZA.Extensions;

namespace DRAREZA.Model
{
    public class Empresa
    {
        #region Propriedades

        private string _DSEMPRESA;
        public string DSEMPRESA { get => _DSEMPRESA.FirstCharToUpper(); set => _DSEMPRESA = value; }
        public double PCMARGEM { get; set; }
        public double QTVENDASTOTAL { get; set; }

        public string PcMargemFormatted => PCMARGEM.ToString("0.##");
        #endregion
    }
}
