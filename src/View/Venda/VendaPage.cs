/*
 * Sets up a sales page with its view model and item templates, clears list selections as soon as
 * they happen, and recolors tab headers when the tab position changes.
 */
using DRAREZA.ViewModel.Venda;
using Xamarin.Forms;

namespace DRAREZA.View.Venda
{
    public partial class VendaPage : ContentPage
    {
        public VendaPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new VendaViewModel() { HeaderLabel = "Venda" };
            CarrosselVendas.ItemTemplate = CreateMargemItemTemplate();
            FilialListView.ItemTemplate = new DataTemplate(CreateResumoVendaCell);
            ModeloListView.ItemTemplate = CriarTemplateModelo();

            TabViewVenda.PositionChanging += TabViewPositionChanging;
            // Resetting the selection to null keeps rows from staying highlighted, and it raises
            // ItemSelected once more with a null item.
            FilialListView.ItemSelected += (sender, e) => ((ListView)sender).SelectedItem = null;
            ModeloListView.ItemSelected += (sender, e) => ((ListView)sender).SelectedItem = null;
            VendedorListView.ItemSelected += (sender, e) => ((ListView)sender).SelectedItem = null;
        }

        private void TabViewPositionChanging(object sender, Xam.Plugin.TabView.PositionChangingEventArgs e)
        {
            if (Application.Current != null && Application.Current.Resources != null)
            {
                // The incoming tab gets the "Gray90" resource and the outgoing one gets "Gray60".
                // The cast throws if either key is missing or does not hold a Color.
                TabViewVenda.ItemSource[e.NewPosition].HeaderTextColor = (Color)Application.Current.Resources["Gray90"];
                TabViewVenda.ItemSource[e.OldPosition].HeaderTextColor = (Color)Application.Current.Resources["Gray60"];
            }
        }
    }
}
