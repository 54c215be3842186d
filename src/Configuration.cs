/*
 * Supplies the relative API route segments and the base API address; nested segments are built by
 * appending to a parent, so changing CaminhoEstoque or CaminhoVendaVeiculo also moves every route
 * built from it.
 */
namespace DRAREZA
{
    public static class Configuration
    {
        public static string CaminhoAuth => "Auth/";

        public static string CaminhoEstoque => "EstoqueVeiculo/";

        public static string CaminhoVeiculosNovos => CaminhoEstoque + "QtdNovos/";

        public static string CaminhoModelo => CaminhoEstoque + "Modelo/";

        public static string CaminhoEmpresa => CaminhoEstoque + "Empresa/";

        public static string CaminhoVeiculo => "Veiculo/";

        public static string CaminhoVendaVeiculo => "VendaVeiculo/";

        public static string CaminhoVendaMargem => CaminhoVendaVeiculo + "Margem/";

        public static string CaminhoImagemModelo => "ModeloVeiculo/ImagemPrincipal/";

        /// <summary>
        /// Read on every access, so the API_URL environment variable is used whenever it is set and
        /// the built-in address only when it is absent.
        /// </summary>
        public static string ApiUrl => System.Environment.GetEnvironmentVariable("API_URL") ?? "http://server.example/app/api/";
    }
}
