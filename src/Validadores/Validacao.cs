/*
 * Shows user feedback: error text as a five-second toast through Acr.UserDialogs, and an action
 * sheet on the main page with a cancel button and the exit option.
 */
using Acr.UserDialogs;
using DRAREZA.Validadores.EnumValidadores;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DRAREZA.Validadores
{
    public class Validacao
    {
        public static void ExibirErroDisplayAlert(string mensagem)
        {
            UserDialogs.Instance.Toast(mensagem, TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Returns the text of the chosen button, "Cancelar" or "Sair". The sheet has no title and
        /// no destroy button, and MainPage must already be set.
        /// </summary>
        public async static Task<string> ExibirAcoesUsuarioDisplayActionSheetAwait()
        {
            return await Application.Current.MainPage.DisplayActionSheet(null, "Cancelar", null, EnumDescription.GetDescription(EnumValidacao.TITULO_SAIR));
        }
    }
}
