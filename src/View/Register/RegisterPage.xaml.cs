/*
 * Loads the registration page from its XAML, hides the navigation bar and binds the page to a new
 * RegisterViewModel with its user options turned off.
 */
using DRAREZA.ViewModel.Register;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRAREZA.View.Register
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new RegisterViewModel
            {
                HeaderLabel = "Novo usuário",
                HasUserOptions = false
            };
        }
    }
}
