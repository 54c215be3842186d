using Xamarin.Forms;

namespace DRAREZA.View.Venda
{
    public partial class VendaPage : ContentPage
    {
        /// <summary>
        /// Builds one summary card. Its labels bind to whatever object the cell's BindingContext
        /// holds, so every binding path must exist on that item.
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
            frame.BorderColor = (Color)GetStaticResource("LightGray");

            Grid grid = new Grid();
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.VerticalOptions = LayoutOptions.CenterAndExpand;
            // The negative margin pulls the grid 10 units into the frame's padding on every side,
            // so the content sits closer to the border.
            grid.Margin = new Thickness(-10.0);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Label label = new Label();
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, 0);
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            label.Text = "Margem Total";
            label.Style = (Style)GetStaticResource("LabelCardModelo");
            grid.Children.Add(label);

            Label label2 = new Label();
            Grid.SetRow(label2, 1);
            Grid.SetColumn(label2, 0);
            label2.HorizontalOptions = LayoutOptions.StartAndExpand;
            // Only a percent sign is appended to the bound value, so a bound 12.5 shows as
            // "12.5%".
            label2.SetBinding(Label.TextProperty, new Binding("PcMargemFormatted", stringFormat: "{0}%"));
            label2.TextColor = Color.Black;
            label2.FontAttributes = FontAttributes.Bold;
            // TextColor and FontAttributes are set directly on the label, and directly set values
            // win over style setters, so this style cannot undo the black bold text.
            label2.Style = (Style)GetStaticResource("SmallFontStyle");
            grid.Children.Add(label2);

            Label label3 = new Label();
            Grid.SetRow(label3, 0);
            Grid.SetColumn(label3, 1);
            label3.HorizontalOptions = LayoutOptions.EndAndExpand;
            label3.Text = "Qtd. de vendas";
            label3.Style = (Style)GetStaticResource("LabelCardModelo");
            grid.Children.Add(label3);

            Label label4 = new Label();
            Grid.SetRow(label4, 1);
            Grid.SetColumn(label4, 1);
            label4.HorizontalOptions = LayoutOptions.EndAndExpand;
            label4.SetBinding(Label.TextProperty, new Binding("QTVENDASTOTAL"));
            label4.TextColor = Color.Black;
            label4.FontAttributes = FontAttributes.Bold;
            label4.Style = (Style)GetStaticResource("SmallFontStyle");
            grid.Children.Add(label4);

            Label label5 = new Label();
            // The company name takes the third row and spans both columns so it is centred under
            // the two figures.
            Grid.SetRow(label5, 2);
            Grid.SetColumn(label5, 0);
            Grid.SetColumnSpan(label5, 2);
            label5.HorizontalOptions = LayoutOptions.CenterAndExpand;
            label5.VerticalOptions = LayoutOptions.Center;
            label5.HorizontalTextAlignment = TextAlignment.Center;
            label5.SetBinding(Label.TextProperty, new Binding("DSEMPRESA"));
            label5.TextColor = Color.Black;
            label5.FontAttributes = FontAttributes.Bold;
            label5.Style = (Style)GetStaticResource("SmallFontStyle");
            grid.Children.Add(label5);

            frame.Content = grid;
            viewCell.View = frame;
            return viewCell;
        }

        /// <summary>
        /// Keys in the page's own resources take precedence over application-wide ones.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
