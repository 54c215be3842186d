/*
 * Vehicle model in the stock list, with counts by status. URLFOTO falls back to a bundled
 * placeholder image when CDMODELOPADRAO is null. Otherwise it joins the API base URL, the image
 * path and that code.
 */
namespace DRAREZA.Model
{
    public class Modelo
    {
        #region Propriedades

        public string CDMODELOVEICULO { get; set; }
        public string CDMODELOPADRAO { get; set; }
        public string URLFOTO =>
            CDMODELOPADRAO == null ? 
            "ic_moto_placeholder.png" : 
            Configuration.ApiUrl + Configuration.CaminhoImagemModelo + CDMODELOPADRAO;
        public string DSMODELOVEICULO { get; set; }
        public int QTDVEICULO { get; set; }
        public int QTDDISPONIVEL { get; set; }
        public int QTDRESERVADO { get; set; }
        public int QTDDEMONSTRACAO { get; set; }
        public int QTDTRANSITO { get; set; }
        #endregion
    }
}
