/*
 * Result of the margin POST: overall margin and sales totals plus lists per company, model and
 * seller. After a 204 or a failed call all three lists stay null. The total percentage is shown
 * with at most two decimals.
 */
using System.Collections.Generic;

namespace DRAREZA.Model
{
    public class VendaModel
    {
        #region Propriedades

        public double PCMARGEMTOTAL { get; set; }
        public double QTVENDASTOTAL { get; set; }
        public List<Empresa> Empresa { get; set; }
        public List<ModeloVenda> Modelo { get; set; }
        public List<VendedorModel> Vendedor { get; set; }

        public string PcMargemTotalFormatted => PCMARGEMTOTAL.ToString("0.##");
        #endregion
    }
}
