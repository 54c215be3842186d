/*
 * Handles sign-in: LoginAction checks connectivity, validates the fields through ValidarDadosTela,
 * sends the credentials with ApiUsuario.Login and, on success, stores the returned user through
 * UsuarioService and replaces the root page with MainPage. A 401 shows the wrong-credentials
 * message, an exception shows the service-unavailable alert, and the loading overlay is hidden on
 * every way out. RegisterCommand pushes the registration page.
 */
using Acr.UserDialogs;
using DRAREZA.Enum;
using DRAREZA.Model;
using DRAREZA.Services;
using DRAREZA.Validadores;
using DRAREZA.Validadores.EnumValidadores;
using DRAREZA.View.Home;
using DRAREZA.View.Register;
using System;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;

namespace DRAREZA.ViewModel.Login
{
    public class LoginViewModel : BaseViewModel
    {
        private string _usuario;
        private string _senha;

        public ICommand LoginCommand { get; set; }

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
        /// Set by ValidarDadosTela and read right after it in LoginAction, so it only reflects the
        /// last validation.
        /// </summary>
        public bool IsValid { get; set; }

        private UsuarioService UsuarioService { get; set; }

        public LoginViewModel()
        {
            InitCommands();
            InitProperties();
        }

        protected override void InitCommands()
        {
            LoginCommand = new Command(LoginAction);

            RegisterCommand = new Command(RegisterAction);
        }

        protected override void InitProperties()
        {
            UsuarioService = new UsuarioService();
        }

        private async void LoginAction()
        {
            if (InternetValidacao.IsConnected())
            {
                ValidarDadosTela();

                if (IsValid)
                {
                    // The overlay is only shown after validation passes; the HideLoading at the
                    // end also runs on paths where it was never shown.
                    UserDialogs.Instance.ShowLoading("Carregando...");
                    UsuarioModel model = new UsuarioModel()
                    {
                        Login = Usuario,
                        Senha = Senha
                    };
                    try
                    {
                        (var httpResponse, var usuarioResponse) = await ApiUsuario.Login(model);

                        if (httpResponse.IsSuccessStatusCode)
                        {
                            // Earlier stored users are cleared before the returned one is added.
                            UsuarioService.DeleteAll();
                            UsuarioService.Adicionar(usuarioResponse);
                            // Replacing MainPage drops the login page from navigation; the early
                            // return skips the final HideLoading, so it is called here.
                            Application.Current.MainPage = new NavigationPage(new MainPage());
                            UserDialogs.Instance.HideLoading();
                            return;
                        }
                        else if (InternetValidacao.Is401Code(httpResponse))
                        {
                            Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumLoginValidacao.USUARIO_SENHA_INCORRETOS));
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the login call is reported as service unavailable.
                        InternetValidacao.ExibirServicoIndisponivelDisplayAlert();
                    }
                }
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
            UserDialogs.Instance.HideLoading();
        }

        private async void RegisterAction()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new RegisterPage());
        }

        private void ValidarDadosTela()
        {
            // IsNullOrWhiteSpace treats a field of only spaces as empty, so "  " fails validation
            // just like null.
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
