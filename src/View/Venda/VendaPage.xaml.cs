using DRAREZA.Models;
using DRAREZA.ViewModel;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRAREZA.View.Venda
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaPage : ContentPage
    {
        /// <summary>
        /// Sets no BindingContext; the bindings in the XAML need one assigned from outside this
        /// page.
        /// </summary>
        public VendaPage()
        {
            // Must run first: it builds the tabs, lists and carousel that the XAML declares.
            InitializeComponent();
        }
    }
}
