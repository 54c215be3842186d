/*
 * Authenticates against the API. It posts the login and password as JSON to the auth path and, on
 * success, builds a UsuarioModel holding those credentials and the returned token fields. Nothing
 * here saves that model, and errors follow the same toast-and-HttpRequestException pattern as the
 * other API clients.
 */
using Newtonsoft.Json;
using DRAREZA.Model;
using DRAREZA.Validadores;
using DRAREZA.Validadores.EnumValidadores;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace DRAREZA.Api
{
    public class ApiUsuario : ApiBase
    {
        #region Métodos

        public async Task<(HttpResponseMessage result, UsuarioModel user)> Login(UsuarioModel usuario)
        {
            // Uses a plain HttpClient instead of CreateHttpClient because no token is needed yet,
            // so the full URL is built from Endereco + CaminhoAuth.
            using (var _client = new HttpClient())
            {
                try
                {
                    var jsonContent = new StringContent(JsonConvert.SerializeObject(new Dictionary<string, string>{
                        { "Login", usuario.Login },
                        { "Senha", usuario.Senha }
                    }), Encoding.UTF8, "application/json");

                    var response = await _client.PostAsync(Endereco + CaminhoAuth, jsonContent).ConfigureAwait(false);
                    // On a non-success status this empty user, with all properties null, is
                    // returned, and the caller must check the response.
                    UsuarioModel usuarioLocal = new UsuarioModel();
                    if (response.IsSuccessStatusCode)
                    {
                        // The body is read as a flat string dictionary. A missing token_type or
                        // access_token key becomes an empty string instead of throwing.
                        var responseProperties = JsonConvert.DeserializeObject<Dictionary<string, string>>(await response.Content.ReadAsStringAsync());
                        usuarioLocal.Login = usuario.Login;
                        usuarioLocal.Senha = usuario.Senha;
                        usuarioLocal.TokenType = responseProperties.ContainsKey("token_type") ? responseProperties["token_type"] : string.Empty;
                        usuarioLocal.AccessToken = responseProperties.ContainsKey("access_token") ? responseProperties["access_token"] : string.Empty;
                    }

                    return (response, usuarioLocal);
                }
                catch (Exception)
                {
                    Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
                    throw new HttpRequestException();
                }
            }
        }
        #endregion
    }
}
