// Stand-in for the Xam.Plugin.TabView plugin (not served here): only the members that DRAREZA's
// XAML and code-behind use. A row of tappable headers, one per TabItem, above the selected tab's
// content; a header tap raises PositionChanging and then shows that tab.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Xam.Plugin.TabView
{
    public class PositionChangingEventArgs : EventArgs
    {
        public int OldPosition { get; set; }
        public int NewPosition { get; set; }
    }

    [ContentProperty(nameof(Content))]
    public class TabItem : BindableObject
    {
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TabItem));
        public static readonly BindableProperty HeaderTextColorProperty = BindableProperty.Create(nameof(HeaderTextColor), typeof(Color), typeof(TabItem), Color.Default);
        public static readonly BindableProperty HeaderTabTextFontSizeProperty = BindableProperty.Create(nameof(HeaderTabTextFontSize), typeof(double), typeof(TabItem), -1d);

        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public Color HeaderTextColor { get => (Color)GetValue(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double HeaderTabTextFontSize { get => (double)GetValue(HeaderTabTextFontSizeProperty); set => SetValue(HeaderTabTextFontSizeProperty, value); }
        public View Content { get; set; }
    }

    [ContentProperty(nameof(ItemSource))]
    public class TabViewControl : ContentView
    {
        readonly StackLayout _headers = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        readonly ContentView _conteudo = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };

        public event EventHandler<PositionChangingEventArgs> PositionChanging;

        public ObservableCollection<TabItem> ItemSource { get; } = new ObservableCollection<TabItem>();
        int _selecionada = -1;

        /// <summary>
        /// Only stored: no underline marks the selected header here, while the plugin draws one in
        /// this colour.
        /// </summary>
        public Color HeaderSelectionUnderlineColor { get; set; }
        public Color HeaderBackgroundColor { get => _headers.BackgroundColor; set => _headers.BackgroundColor = value; }
        public Color HeaderTabTextColor { get; set; } = Color.Default;
        [TypeConverter(typeof(FontSizeConverter))]
        public double HeaderTabTextFontSize { get; set; } = -1d;
        public FontAttributes HeaderTabTextFontAttributes { get; set; }

        public TabViewControl()
        {
            Content = new StackLayout { Spacing = 0, Children = { _headers, _conteudo } };
            ItemSource.CollectionChanged += ItensAlterados;
        }

        void ItensAlterados(object sender, NotifyCollectionChangedEventArgs e)
        {
            _headers.Children.Clear();
            for (var i = 0; i < ItemSource.Count; i++)
            {
                var item = ItemSource[i];
                if (item.HeaderTextColor == Color.Default)
                    item.HeaderTextColor = HeaderTabTextColor;
                var header = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Padding = new Thickness(0, 10),
                    FontAttributes = HeaderTabTextFontAttributes
                };
                var tamanho = item.HeaderTabTextFontSize > 0 ? item.HeaderTabTextFontSize : HeaderTabTextFontSize;
                if (tamanho > 0)
                    header.FontSize = tamanho;
                header.SetBinding(Label.TextProperty, new Binding(nameof(TabItem.HeaderText), source: item));
                header.SetBinding(Label.TextColorProperty, new Binding(nameof(TabItem.HeaderTextColor), source: item));
                var posicao = i;
                header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelecionarTab(posicao)) });
                _headers.Children.Add(header);
                if (item.Content != null)
                    SetInheritedBindingContext(item.Content, BindingContext);
            }
            if (_selecionada < 0 && ItemSource.Count > 0)
                MostrarTab(0);
        }

        void SelecionarTab(int posicao)
        {
            if (posicao == _selecionada)
                return;
            PositionChanging?.Invoke(this, new PositionChangingEventArgs { OldPosition = _selecionada, NewPosition = posicao });
            MostrarTab(posicao);
        }

        void MostrarTab(int posicao)
        {
            _selecionada = posicao;
            _conteudo.Content = ItemSource[posicao].Content;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in ItemSource)
                if (item.Content != null)
                    SetInheritedBindingContext(item.Content, BindingContext);
        }
    }
}
