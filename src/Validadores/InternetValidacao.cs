/*
 * Connectivity helpers: a network check through the Connectivity plugin, toasts for no internet
 * and service unavailable, and checks for 400 and 401 statuses. The status checks take the
 * response the API methods return alongside their results, so callers can branch on it.
 */
using Plugin.Connectivity;
using DRAREZA.Validadores.EnumValidadores;
using System.Net;
using System.Net.Http;

namespace DRAREZA.Validadores
{
    public class InternetValidacao
    {
        /// <summary>
        /// Reports only whether the device has a network connection, not whether the API answers.
        /// </summary>
        public static bool IsConnected()
        {
            return CrossConnectivity.Current.IsConnected;
        }

        public static void ExibirSemInternetDisplayAlert()
        {
            Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumInternetValidacao.MENSAGEM_SEM_INTERNET));
        }

        public static void ExibirServicoIndisponivelDisplayAlert()
        {
            Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumInternetValidacao.MENSAGEM_SERVICO_INDISPONIVEL));
        }

        /// <summary>
        /// A null response throws. Only the exact status matches, so other 4xx codes give false.
        /// </summary>
        public static bool Is400Code(HttpResponseMessage response) =>
            response.StatusCode.Equals(HttpStatusCode.BadRequest);

        public static bool Is401Code(HttpResponseMessage response) =>
            response.StatusCode.Equals(HttpStatusCode.Unauthorized);
    }
}
