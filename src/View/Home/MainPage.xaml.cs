/*
 * Loads the home page from its XAML, hides the navigation bar and binds the page to a new
 * HomeViewModel with no back button.
 */
using DRAREZA.ViewModel.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRAREZA.View.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new HomeViewModel
            {
                HeaderLabel = "Início",
                HasBackButton = false
            };
        }
    }
}
