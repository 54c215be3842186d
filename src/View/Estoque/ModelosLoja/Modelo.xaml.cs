/*
 * Shows a page without a navigation bar, bound to a ModeloViewModel for the given Loja, headed by
 * its DSEMPRESA, whose list keeps no selection.
 */
using DRAREZA.ViewModel.Estoque;
using DRAREZA.Model;
using Xamarin.Forms;

namespace DRAREZA.View.Estoque.ModelosLoja
{
    public partial class Modelo : ContentPage
    {
        public Modelo(Loja loja)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = new ModeloViewModel(loja)
            {
                HeaderLabel = loja.DSEMPRESA	
            };

            // Clearing the selection lets a tap on the same row raise ItemSelected again; the
            // clearing itself raises ItemSelected once more with a null item.
            ModeloListView.ItemSelected += (sender, e) => ((ListView)sender).SelectedItem = null;
        }
    }
}
