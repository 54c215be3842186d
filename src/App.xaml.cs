/*
 * Chooses the app's first page at startup. If exactly one user is stored locally and the device is
 * online, it logs that user in again through the API. When the login succeeds with an access
 * token, it replaces the stored user with the returned one and opens the home page. Otherwise it
 * opens the login page.
 */
using DRAREZA.ViewModel.Login;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRAREZA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // Blocks the constructor until the start page is chosen. The ConfigureAwait(false)
            // below lets InicializarApp go on without the context this wait holds.
            MainPage = InicializarApp().Result;
            
        }

        private async Task<Page> InicializarApp()
        {
            try
            {
                Services.UsuarioService usuarioService = new Services.UsuarioService();
                var usuarioApi = new Api.ApiUsuario();

                var dadosUsuario = usuarioService.GetAll().ToList();

                // Zero or several stored users skip automatic login and go to the login page.
                if (dadosUsuario.Count.Equals(1) && Validadores.InternetValidacao.IsConnected())
                {
                    var loginResult = await usuarioApi.Login(dadosUsuario.First()).ConfigureAwait(false);

                    if (loginResult.result.IsSuccessStatusCode && !string.IsNullOrEmpty(loginResult.user.AccessToken))
                    {
                        // Clearing before adding keeps exactly one stored user, so this check
                        // passes on the next launch.
                        usuarioService.DeleteAll();
                        usuarioService.Adicionar(loginResult.user);
                        return new NavigationPage(new View.Home.MainPage());
                    }

                }
                
                return new NavigationPage(new View.Login.LoginPage());
            }
            catch (Exception)
            {
                // Any error in storage or the API call still sets a page, so MainPage is never
                // left unset.
                return new NavigationPage(new View.Login.LoginPage());
            }

        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
