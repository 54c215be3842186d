// Stand-in for the CarouselView.FormsPlugin plugin (not served here): only the members that
// DRAREZA's XAML uses. Every item is shown through ItemTemplate, one card after another in a
// horizontal strip spaced by InterPageSpacing; a new ItemsSource rebuilds the strip.
using System.Collections;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl),
            propertyChanged: (bindable, antigo, novo) => ((CarouselViewControl)bindable).Montar());

        readonly StackLayout _faixa = new StackLayout { Orientation = StackOrientation.Horizontal };
        DataTemplate _itemTemplate;
        int _interPageSpacing;

        public CarouselViewControl()
        {
            Content = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = _faixa };
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => _itemTemplate; set { _itemTemplate = value; Montar(); } }
        public int InterPageSpacing { get => _interPageSpacing; set { _interPageSpacing = value; _faixa.Spacing = value; } }
        public CarouselViewOrientation Orientation { get; set; }
        public bool ShowArrows { get; set; }
        public bool ShowIndicators { get; set; }

        void Montar()
        {
            _faixa.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                var card = (View)ItemTemplate.CreateContent();
                card.BindingContext = item;
                _faixa.Children.Add(card);
            }
        }
    }
}
