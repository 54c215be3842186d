using DRAREZA.ViewModel;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRAREZA.View.Venda
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaPage : ContentPage
    {
    }
}
