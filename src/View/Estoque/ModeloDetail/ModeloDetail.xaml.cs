/*
 * Shows one vehicle model's details by binding a view model built from it, setting the header from
 * its description and hiding the navigation bar.
 */
using Xamarin.Forms;

using DRAREZA.Model;
using DRAREZA.ViewModel.Estoque;
namespace DRAREZA.View.Estoque.ModeloDetail
{
    public partial class ModeloDetail : ContentPage
    {
        public ModeloDetail(Modelo modelo)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            this.BindingContext = new ModeloDetailViewModel(modelo)
            {
                HeaderLabel = modelo.DSMODELOVEICULO
            };

            // Clearing the selection lets the same row be selected again.
            ModeloListView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
    }
}
