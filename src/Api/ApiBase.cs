/*
 * Base for the HTTP API clients. It exposes the configured base URL and endpoint paths as static
 * properties, and builds a new HttpClient for each call that asks for JSON and carries the stored
 * bearer token. Subclasses call CreateHttpClient inside a using block per request, so the token is
 * read again from the local SQLite user table every time a client is built.
 */
using DRAREZA.Services;
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace DRAREZA.Api
{
    public class ApiBase
    {
        #region Propriedades
        public static string Endereco => Configuration.ApiUrl;
        public static string CaminhoAuth => Configuration.CaminhoAuth;
        public static string CaminhoVendaVeiculo => Configuration.CaminhoVendaVeiculo;
        public static string CaminhoVeiculosNovos => Configuration.CaminhoVeiculosNovos;
        public static string CaminhoEstoque => Configuration.CaminhoEstoque;
        public static string CaminhoModelo => Configuration.CaminhoModelo;
        public static string CaminhoEmpresa => Configuration.CaminhoEmpresa;
        public static string CaminhoVendaMargem => Configuration.CaminhoVendaMargem;
        #endregion

        /// <summary>
        /// Relative paths passed to GetAsync or PostAsync resolve against BaseAddress. If no user
        /// row is stored, GetUserToken returns an empty string, so the request carries an empty
        /// bearer token.
        /// </summary>
        protected HttpClient CreateHttpClient()
        {
            var _client = new HttpClient()
            {
                BaseAddress = new Uri(Endereco),
                DefaultRequestHeaders =
                {
                    Accept =
                    {
                        new MediaTypeWithQualityHeaderValue("application/json")   //ACCEPT header
                    }
                }
            };

            var usuarioService = new UsuarioService();
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", usuarioService.GetUserToken());

            return _client;
        }
    }
}
