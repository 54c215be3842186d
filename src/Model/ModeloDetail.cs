/*
 * One vehicle row in a model's detail list: chassis, years, store, seller and colour. Store,
 * seller and colour names are title-cased on read. The two visibility flags let the view hide the
 * seller and colour when they are empty.
 */
using DRAREZA.Extensions;
using System;

namespace DRAREZA.Model
{
    public class ModeloDetail
    {
        #region Propriedades

        public int CDMODELOVEICULO { get; set; }
        public string DSMODELOVEICULO { get; set; }
        public string DSIDESTADO { get; set; }
        public string NRCHASSI { get; set; }
        public string NRANOMODELO { get; set; }
        public string ANOMODELO { get; set; }
        public string ANOFABRICACAO { get; set; }

        private string _DSEMPRESA;
        public string DSEMPRESA { get => _DSEMPRESA.FirstCharToUpper(); set => _DSEMPRESA = value; }

        private string _NMVENDEDOR;
        public string NMVENDEDOR { get => _NMVENDEDOR.FirstCharToUpper(); set => _NMVENDEDOR = value; }

        private string _DSCOR;
        public string DSCOR { get => _DSCOR.FirstCharToUpper(); set => _DSCOR = value; }

        private string _VLCOR;
        public string VLCOR
        {
            get
            {
                return _VLCOR;
            }
            // Removes every '#', so "#FF0000" is stored as "FF0000". Null or empty input is
            // ignored, which keeps the previous value instead of clearing it.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Contains("#"))
                    {
                        _VLCOR = value.Replace("#", string.Empty);
                        return;
                    }

                    _VLCOR = value;
                }
            }
        }
        /// <summary>
        /// NMVENDEDOR never returns null because FirstCharToUpper maps null to empty, so this test
        /// is effectively an emptiness check.
        /// </summary>
        public bool IsVendedorVisible => !string.IsNullOrEmpty(NMVENDEDOR);
        public bool IsCorVisible => !string.IsNullOrEmpty(VLCOR);
        #endregion
    }
}
