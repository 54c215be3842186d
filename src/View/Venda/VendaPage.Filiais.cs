/*
 * Builds a bordered card cell whose grid shows a margin percentage and a sales count side by side,
 * with a company name centered beneath them. All three values come from bindings, so the cell
 * shows whatever binding context it is given. Colors and styles are looked up by key, first in the
 * page's own resources and then in the application-wide dictionary.
 */
using Xamarin.Forms;

namespace DRAREZA.View.Venda
{
    public partial class VendaPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new cell tree. Row 0 holds the titles, row 1 the bound values, and
        /// row 2 the company name.
        /// </summary>
        private ViewCell CreateResumoVendaCell()
        {
            ViewCell viewCell = new ViewCell();

            Frame frame = new Frame();
            frame.HorizontalOptions = LayoutOptions.FillAndExpand;
            frame.VerticalOptions = LayoutOptions.CenterAndExpand;
            frame.Margin = new Thickness(20.0, 5.0, 20.0, 5.0);
            frame.CornerRadius = 5f;
            frame.HasShadow = false;
            // The cast throws if the key resolves to something other than a Color.
            frame.BorderColor = (Color)GetStaticResource("LightGray");

            Grid grid = new Grid();
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.VerticalOptions = LayoutOptions.CenterAndExpand;
            // The negative margin pulls the grid into the frame's padding. With Frame's default
            // padding of 20, the content ends up inset by about 10.
            grid.Margin = new Thickness(-10.0);
            // The three auto rows size to their text, and the two star columns split the width
            // equally.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Label lblMargemTitulo = new Label();
            Grid.SetRow(lblMargemTitulo, 0);
            Grid.SetColumn(lblMargemTitulo, 0);
            lblMargemTitulo.HorizontalOptions = LayoutOptions.StartAndExpand;
            lblMargemTitulo.Text = "Margem Total";
            lblMargemTitulo.Style = (Style)GetStaticResource("LabelCardModelo");
            grid.Children.Add(lblMargemTitulo);

            Label lblMargem = new Label();
            Grid.SetRow(lblMargem, 1);
            Grid.SetColumn(lblMargem, 0);
            lblMargem.HorizontalOptions = LayoutOptions.StartAndExpand;
            // The format appends a percent sign to the bound value, so "12,50" is shown as
            // "12,50%".
            lblMargem.SetBinding(Label.TextProperty, new Binding("PcMargemFormatted", stringFormat: "{0}%"));
            lblMargem.TextColor = Color.Black;
            lblMargem.FontAttributes = FontAttributes.Bold;
            lblMargem.Style = (Style)GetStaticResource("SmallFontStyle");
            grid.Children.Add(lblMargem);

            Label lblVendasTitulo = new Label();
            Grid.SetRow(lblVendasTitulo, 0);
            Grid.SetColumn(lblVendasTitulo, 1);
            // EndAndExpand right-aligns the title so it mirrors the left-aligned margin column.
            lblVendasTitulo.HorizontalOptions = LayoutOptions.EndAndExpand;
            lblVendasTitulo.Text = "Qtd. de vendas";
            lblVendasTitulo.Style = (Style)GetStaticResource("LabelCardModelo");
            grid.Children.Add(lblVendasTitulo);

            Label lblVendas = new Label();
            Grid.SetRow(lblVendas, 1);
            Grid.SetColumn(lblVendas, 1);
            lblVendas.HorizontalOptions = LayoutOptions.EndAndExpand;
            // This binding has no format string, so the count is shown as the value's plain text.
            lblVendas.SetBinding(Label.TextProperty, new Binding("QTVENDASTOTAL"));
            lblVendas.TextColor = Color.Black;
            lblVendas.FontAttributes = FontAttributes.Bold;
            lblVendas.Style = (Style)GetStaticResource("SmallFontStyle");
            grid.Children.Add(lblVendas);

            Label lblEmpresa = new Label();
            Grid.SetRow(lblEmpresa, 2);
            Grid.SetColumn(lblEmpresa, 0);
            // Spanning both columns lets the centered name use the full card width.
            Grid.SetColumnSpan(lblEmpresa, 2);
            lblEmpresa.HorizontalOptions = LayoutOptions.CenterAndExpand;
            lblEmpresa.VerticalOptions = LayoutOptions.Center;
            lblEmpresa.HorizontalTextAlignment = TextAlignment.Center;
            lblEmpresa.SetBinding(Label.TextProperty, new Binding("DSEMPRESA"));
            lblEmpresa.TextColor = Color.Black;
            lblEmpresa.FontAttributes = FontAttributes.Bold;
            lblEmpresa.Style = (Style)GetStaticResource("SmallFontStyle");
            grid.Children.Add(lblEmpresa);

            frame.Content = grid;
            viewCell.View = frame;
            return viewCell;
        }

        private object GetStaticResource(string key)
        {
            // The page dictionary is checked first, so a page-level key overrides an application
            // key with the same name.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            // If neither dictionary holds the key, this indexer throws.
            return Application.Current.Resources[key];
        }
    }
}
