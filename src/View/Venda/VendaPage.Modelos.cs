/*
 * Builds the cell template that shows one vehicle model as a bordered card. The card is a
 * three-row, two-column grid: margin title and value on the left, sales-count title and value on
 * the right, and the model name across the bottom. Every style and colour is looked up through
 * BuscarRecurso, which checks the page's own resources before the application's.
 */
using Acr.UserDialogs;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRAREZA.View.Venda
{
    public partial class VendaPage : ContentPage
    {
        /// <summary>
        /// The factory lambda runs once for each cell created, so every cell gets its own grid and
        /// labels, and the bindings resolve against that cell's BindingContext.
        /// </summary>
        private DataTemplate CriarTemplateModelo()
        {
            return new DataTemplate(() =>
            {
                // The -10 margin pushes the grid outward on all sides into the padding of the
                // frame that wraps it.
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(-10)
                };
                // Auto-height rows hold, in order, the titles, the bound values and the model
                // name; the two star columns split the width equally.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var lblMargemTitulo = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = "Margem Total",
                    Style = (Style)BuscarRecurso("LabelCardModelo")
                };
                Grid.SetRow(lblMargemTitulo, 0);
                Grid.SetColumn(lblMargemTitulo, 0);
                grid.Children.Add(lblMargemTitulo);

                var lblMargem = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    Style = (Style)BuscarRecurso("SmallFontStyle")
                };
                // The format appends a percent sign, so a PcMargemFormatted value of "12,5" is
                // shown as "12,5%".
                lblMargem.SetBinding(Label.TextProperty, new Binding("PcMargemFormatted", stringFormat: "{0}%"));
                Grid.SetRow(lblMargem, 1);
                Grid.SetColumn(lblMargem, 0);
                grid.Children.Add(lblMargem);

                var lblVendasTitulo = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Text = "Qtd. de vendas",
                    Style = (Style)BuscarRecurso("LabelCardModelo")
                };
                Grid.SetRow(lblVendasTitulo, 0);
                Grid.SetColumn(lblVendasTitulo, 1);
                grid.Children.Add(lblVendasTitulo);

                var lblVendas = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    Style = (Style)BuscarRecurso("SmallFontStyle")
                };
                // No format is given, so the bound value's own text form is shown as is.
                lblVendas.SetBinding(Label.TextProperty, new Binding("QTVENDASTOTAL"));
                Grid.SetRow(lblVendas, 1);
                Grid.SetColumn(lblVendas, 1);
                grid.Children.Add(lblVendas);

                var lblModelo = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    Style = (Style)BuscarRecurso("SmallFontStyle")
                };
                lblModelo.SetBinding(Label.TextProperty, new Binding("DSMODELOVEICULO"));
                Grid.SetRow(lblModelo, 2);
                Grid.SetColumn(lblModelo, 0);
                // Spanning both columns and centring the text places the model name in the middle
                // of the whole card, not of one half.
                Grid.SetColumnSpan(lblModelo, 2);
                grid.Children.Add(lblModelo);

                // The cast to Color needs the LightGray resource to hold a Color value.
                var frame = new Frame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(20, 5, 20, 5),
                    CornerRadius = 5f,
                    HasShadow = false,
                    BorderColor = (Color)BuscarRecurso("LightGray"),
                    Content = grid
                };

                return new ViewCell { View = frame };
            });
        }

        /// <summary>
        /// Page-level Resources are searched first, so a key defined on the page takes precedence
        /// over the same key in the application dictionary.
        /// </summary>
        private object BuscarRecurso(string chave)
        {
            if (Resources != null && Resources.TryGetValue(chave, out var valor))
                return valor;
            // Reached when the page has no dictionary or lacks the key; the ResourceDictionary
            // indexer throws KeyNotFoundException if the application dictionary also lacks it.
            return Application.Current.Resources[chave];
        }
    }
}
