/*
 * Supplies VendaPage with a data template, built in code rather than XAML, that renders one margin
 * entry as a colored card. Styles and colors are looked up through FindResource, so a page-level
 * resource overrides an application-level one with the same key. Every label binds to properties
 * of the item set as its binding context.
 */
using CarouselView.FormsPlugin.Abstractions;
using DRAREZA.ViewModel;
using DRAREZA.ViewModel.Venda;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRAREZA.View.Venda
{
    public partial class VendaPage : ContentPage
    {
        /// <summary>
        /// Page resources are used when they hold the key. Otherwise the application dictionary's
        /// indexer is used, and it throws if the key is absent there too, so every key requested
        /// below must exist in one of the two dictionaries.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private DataTemplate CreateMargemItemTemplate()
        {
            // The factory lambda runs once per rendered item, so each item gets its own grid,
            // labels and frame, and no view is shared between items.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var tipoPeriodoLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Style = (Style)FindResource("MicroSmallFontStyle"),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.White
                };
                tipoPeriodoLabel.SetBinding(Label.TextProperty, new Binding("TipoPeriodo"));
                Grid.SetRow(tipoPeriodoLabel, 0);
                Grid.SetColumn(tipoPeriodoLabel, 0);
                // Spanning both columns lets the period name sit above the value and percentage
                // pair in row 1.
                Grid.SetColumnSpan(tipoPeriodoLabel, 2);
                grid.Children.Add(tipoPeriodoLabel);

                var valorMargemLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.White,
                    Style = (Style)FindResource("SmallFontStyle"),
                    FontAttributes = FontAttributes.Bold
                };
                valorMargemLabel.SetBinding(Label.TextProperty, new Binding("ValorMargemFormatted"));
                Grid.SetRow(valorMargemLabel, 1);
                Grid.SetColumn(valorMargemLabel, 0);
                grid.Children.Add(valorMargemLabel);

                var pcMargemLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.White,
                    Style = (Style)FindResource("SmallFontStyle")
                };
                // With PcMargemFormatted "12,5", the label reads " - 12,5%" and sits to the right
                // of the value in column 1.
                pcMargemLabel.SetBinding(Label.TextProperty, new Binding("PcMargemFormatted", stringFormat: " - {0}%"));
                Grid.SetRow(pcMargemLabel, 1);
                Grid.SetColumn(pcMargemLabel, 1);
                grid.Children.Add(pcMargemLabel);

                var frame = new Frame
                {
                    Style = (Style)FindResource("CarouselInternalVendasHeightStyle"),
                    CornerRadius = 7f,
                    BackgroundColor = (Color)FindResource("ColorPrimary"),
                    BorderColor = (Color)FindResource("ColorPrimary"),
                    HasShadow = false,
                    Content = grid
                };

                var layout = new StackLayout();
                layout.Children.Add(frame);
                // The empty stack with a height of 30 adds fixed space below the card.
                layout.Children.Add(new StackLayout { HeightRequest = 30d });
                return layout;
            });
        }
    }
}
