/*
 * Handles the registration screen: RegisterAction checks connectivity and that both fields are
 * filled, then shows the USUARIO_CRIADO message and, once it is closed, pops back to the previous
 * page.
 */
using Acr.UserDialogs;
using DRAREZA.Api;
using DRAREZA.Model;
using DRAREZA.Validadores;
using DRAREZA.Validadores.EnumValidadores;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace DRAREZA.ViewModel.Register
{
    public class RegisterViewModel : BaseViewModel
    {
        private string _usuario;
        private string _senha;

        public ICommand RegisterCommand { get; set; }
        public string Usuario
        {
            get { return _usuario; }
            set
            {
                _usuario = value;
                Notify("Usuario");
            }
        }
        public string Senha
        {
            get { return _senha; }
            set
            {
                _senha = value;
                Notify("Senha");
            }
        }
        /// <summary>
        /// Written by ValidarDadosTela just before RegisterAction reads it.
        /// </summary>
        public bool IsValid { get; set; }

        public RegisterViewModel()
        {
            InitCommands();
            InitProperties();
        }

        protected override void InitCommands()
        {
            RegisterCommand = new Command(RegisterAction);
        }

        protected override void InitProperties()
        {
        }

        private async void RegisterAction()
        {
            // Offline, nothing is validated and only the no-internet alert is shown.
            if (InternetValidacao.IsConnected())
            {
                ValidarDadosTela();

                if (IsValid)
                {
                    // Awaiting the alert keeps the page open until the user closes it; the null
                    // title leaves the dialog with only the message and the OK button.
                    await Application.Current.MainPage.DisplayAlert(null, EnumDescription.GetDescription(EnumLoginValidacao.USUARIO_CRIADO), EnumDescription.GetDescription(EnumValidacao.BOTAO_OK));
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
            // Runs on every path, whether or not the fields passed.
            UserDialogs.Instance.HideLoading();
        }

        private void ValidarDadosTela()
        {
            // Whitespace-only input counts as empty, so both fields must hold some visible
            // character.
            if (string.IsNullOrWhiteSpace(Usuario) || string.IsNullOrWhiteSpace(Senha))
            {
                Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumLoginValidacao.USUARIO_SENHA_VAZIO));
                IsValid = false;
                return;
            }

            IsValid = true;
        }

        private void LimparDadosTela()
        {
            Usuario = String.Empty;
            Senha = String.Empty;
        }
    }
}
