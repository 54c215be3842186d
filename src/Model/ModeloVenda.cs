/*
 * Per-model margin row in a VendaModel. The percentage is shown with at most two decimals, so 8.0
 * shows as "8".
 */
namespace DRAREZA.Model
{
    public class ModeloVenda
    {
        #region Propriedades

        public string DSMODELOVEICULO { get; set; }
        public double PCMARGEM { get; set; }
        public double QTVENDASTOTAL { get; set; }

        public string PcMargemFormatted => PCMARGEM.ToString("0.##");
        #endregion
    }
}
