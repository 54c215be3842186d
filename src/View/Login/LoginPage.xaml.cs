/*
 * Loads the login page from its XAML, hides the navigation bar and binds the page to a new
 * LoginViewModel whose header reads "Login".
 */
using DRAREZA.ViewModel.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRAREZA.View.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new LoginViewModel
            {
                HeaderLabel = "Login"
            };
        }
    }
}
