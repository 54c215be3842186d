/*
 * Sets up the vehicle stock page. It hides the navigation bar, binds an EstoqueViewModel headed
 * "Veículo", clears list selections, and recolours tab headers whenever the tab position changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using DRAREZA.ViewModel.Estoque;
using Xam.Plugin.TabView;

namespace DRAREZA.View.Estoque
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstoqueVeiculoPage : ContentPage
    {
        public EstoqueVeiculoPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new EstoqueViewModel
            {
                HeaderLabel = "Veículo"
            };
            TabView.PositionChanging += TabViewPositionChanging;
            // Resetting the selection removes the row highlight, so tapping the same row again
            // raises ItemSelected again.
            ModeloListView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
            LojaListView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }

        private void TabViewPositionChanging(object sender, Xam.Plugin.TabView.PositionChangingEventArgs e)
        {
            if (Application.Current != null && Application.Current.Resources != null)
            {
                // The incoming tab header gets "Gray90" and the outgoing one "Gray60". The cast
                // throws if either resource key is missing or does not hold a Color.
                TabView.ItemSource[e.NewPosition].HeaderTextColor = (Color)Application.Current.Resources["Gray90"];
                TabView.ItemSource[e.OldPosition].HeaderTextColor = (Color)Application.Current.Resources["Gray60"];
            }
        }
    }
}
