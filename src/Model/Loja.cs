/*
 * Store returned by the stock API, with its vehicle count and address parts. LOCALIZACAO joins the
 * parts into one line and title-cases it: RUA, CENTRAL, 10, CENTRO, CIDADE and SP become "Rua
 * Central, 10 - Centro - Cidade / Sp". Null parts become empty, but their separators stay.
 */
using DRAREZA.Extensions;

namespace DRAREZA.Model
{
    public class Loja
    {
        #region Propriedades

        public int CDEMPRESA { get; set; }
        public int QTDVEICULO { get; set; }

        private string _DSEMPRESA;
        public string DSEMPRESA { get => _DSEMPRESA.FirstCharToUpper(); set => _DSEMPRESA = value; }
        public string DSTIPOLOGRADOURO { get; set; }
        public string DSLOGRADOURO { get; set; }
        public string NRRESIDENCIA { get; set; }
        public string DSBAIRRO { get; set; }
        public string DSMUNICIPIO { get; set; }
        public string SGUF { get; set; }

        public string LOCALIZACAO => $"{DSTIPOLOGRADOURO ?? string.Empty} {DSLOGRADOURO ?? string.Empty}, {NRRESIDENCIA} - {DSBAIRRO ?? string.Empty} - {DSMUNICIPIO ?? string.Empty} / {SGUF ?? string.Empty}".FirstCharToUpper();
        #endregion
    }
}
