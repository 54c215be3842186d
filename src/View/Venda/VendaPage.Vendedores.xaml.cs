/*
 * Shows sales figures on a page whose tabs hold carousels of cards: each appearance fills the
 * filter summary labels from the shared Constant values, loads seller totals through _repHelper
 * and rebuilds the "Gerente" tab from the sellers with a positive total. GetVendasMTOVENDEDORAsync
 * builds the "Vendedor" tab instead, from a report query that carries the same kind of filters,
 * and for CodNivel 0 it then writes a sales row to the local database. Each load removes the
 * earlier tab with the same header before adding the new one. Later changes to the Vendedor cards
 * go through AlteraCardsDoCarousel, which wraps Carousel.ItemTemplate, so they take effect only
 * after a template has been assigned. The filter dialog in _dialogFiltro is closed on appearing,
 * on back and on disappearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using DRAREZA.Helpers;
using DRAREZA.Helpers.Filter;
using DRAREZA.Model;
using DRAREZA.Services;
using DRAREZA.Services.MtoVendedorServices;
using DRAREZA.Sql;
using DRAREZA.Enums;
using DRAREZA.Repositorios.RelatoriosRepositorio;
using DRAREZA.Models;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRAREZA.View.Venda
{
    public partial class VendaPage : ContentPage
    {
        /// <summary>
        /// Builds the page chrome: platform padding, white text on the two summary blocks, and a
        /// title view that replaces the navigation bar title.
        /// </summary>
        public VendaPage()
        {
            InitializeComponent();
			// On iOS the page gets 20 units of top padding; every other platform gets none.
			if (Device.RuntimePlatform == "iOS")
				Padding = new Thickness(0, 20, 0, 0);
			else
				Padding = new Thickness(0, 0, 0, 0);

			((Label)LabelVendaMesTotal.Children[0]).TextColor = 
                ((Label)LabelVendaMesTotal.Children[1]).TextColor = 
                ((Label)LabelQtVendas.Children[0]).TextColor =
                ((Label)LabelQtVendas.Children[1]).TextColor = 
                Color.White;

            // The title view is a horizontal pair: an icon glyph drawn with the "FontAwesomeSolid"
            // font family, then the "FILTROS" caption.
            StackLayout stlIcon = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = {
                                new Label { Text="\uf192",TextColor = Color.FromHex("#CA0B00"), FontFamily = "FontAwesomeSolid"},
                                new Label { Text="FILTROS", VerticalOptions = LayoutOptions.Center, TextColor=Color.Black }
                            }
            };

            // The filter-text StackLayout sits at a different index of the root Grid on each
            // platform: 3 on iOS, 2 elsewhere. The cast below throws if Content is not a Grid or
            // that child is not a StackLayout.
            int stackPosition = Device.RuntimePlatform.Equals(Device.iOS) ? 3 : 2;
            NavigationPage.SetTitleView(this, stlIcon);
            ((StackLayout)((Grid)Content).Children[stackPosition]).IsVisible = false; // Remove os textos de filtros utilizados durante a utilização do app (Veio direto do código antigo)
        }

        /// <summary>
        /// Runs in a fixed order: notify subscribers, rebuild the filter dialog if needed, recreate
        /// the helpers, fill the filter labels, await the Gerente load, fire the tap, close the
        /// dialog. As an async void override, it returns to the caller at the first await, before
        /// the load ends.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Subscribers to the "currentPage" message receive this page instance each time it
            // appears.
            MessagingCenter.Send<VendaPage>(this, "currentPage");

            // The filter dialog is rebuilt only while opcoesfiltro is hidden, so an open options
            // panel keeps the existing dialog.
            if (!opcoesfiltro.IsVisible)
            {
                _nvgDlogFiltro = ChamaPopUpFiltroPersonalizado();
            }

            // Both helpers are recreated on every appearance, so the repository helper gets the
            // service that APIServices returns at that moment.
            _repHelper = new RepositorioMtoVendedorHelper(APIServices.RetornaServicoMetodoGet());
            _carouselHelper = new CarouselHelper();

            iniciafiltrosLabelNMEstabelecimento.Text = Constant.NomeFilial == null ? "TODOS" : Constant.NomeFilial;

            // A null start date shows today. Any other value is parsed with Convert.ToDateTime
            // under the current culture and shown as dd/MM/yyyy, so an unparsable value throws
            // here.
            iniciafiltrosLabelRangeInicial.Text = (Constant.DataInicialFiltroTela == null ? DateTime.Now : Convert.ToDateTime(Constant.DataInicialFiltroTela)).ToString("dd/MM/yyyy");
            // Same rule as the start date: null shows today, any other value is parsed and
            // reformatted.
            iniciafiltrosLabelRangeFinal.Text = (Constant.DataFinalFiltroTela == null ? DateTime.Now : Convert.ToDateTime(Constant.DataFinalFiltroTela)).ToString("dd/MM/yyyy");
            iniciafiltrosLabelGerente.Text = string.IsNullOrWhiteSpace(Constant.NomeGerente) ? "TODOS" : Constant.NomeGerente;
            iniciafiltrosLabelSupervisor.Text = string.IsNullOrWhiteSpace(Constant.NomeSupervisor) ? "TODOS" : Constant.NomeSupervisor;
            iniciafiltrosLabelVendedor.Text = string.IsNullOrWhiteSpace(Constant.NomeVendedor) ? "TODOS" : Constant.NomeVendedor;

            // Awaited so that the Gerente tab is already in tabView when the tap below is sent.
            await GetVendasMTOVENDEDOR(Constant.DataInicialFiltroTela, Constant.DataFinalFiltroTela);

            ((TapGestureRecognizer)InifiltroutilizadoTap.GestureRecognizers[0]).SendTapped(InifiltroutilizadoTap);

            // The dialog may be open from an earlier visit; it is closed again once the data has
            // loaded.
            if (_dialogFiltro != null)
                _dialogFiltro.IsPresented = false;
        }

        /// <summary>
        /// Closes the filter dialog first, then leaves the back navigation decision to the base
        /// page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (_dialogFiltro != null)
                _dialogFiltro.IsPresented = false;

            return base.OnBackButtonPressed();
        }

        //------------------PÁGINA VENDA GERENTE------------------//
        private async Task GetVendasMTOVENDEDOR(string DataInicial, string DataFinal)
        {
            // Queries the period together with Constant.FilialSelecionada. A null result returns
            // early and leaves the current Gerente tab and the empty-message state as they were.
            IEnumerable<MtoVendedor> vendedores = await _repHelper.GetVendasTodosAsync(DataInicial, DataFinal, Constant.FilialSelecionada);

            if (vendedores == null)
            {
                return;
            }

            // The empty message follows the sellers that reach the carousel, so a list made up only
            // of zero-total sellers counts as empty here.
            GerenteMsgVisibility(!vendedores.Any(v => v.VRVENDATOTAL > 0));

            // Example: totals of 0, 150 and 80 give two cards. OrdenarLista sets their order, and
            // the zero-total seller is dropped.
            ObservableRangeCollection<MtoVendedor> vendedoresOC = new ObservableRangeCollection<MtoVendedor>(_carouselHelper.OrdenarLista(vendedores.Where(v => v.VRVENDATOTAL > 0)));

            // The template is built per card as a root Grid holding a Frame, which holds a 3-row
            // by 2-column Grid. Row 0 has captions, row 1 has bound values, and row 2 has the
            // seller name across both columns.
            TabItem tbVendasGerentePage = CarregaCarouselVendedores(vendedoresOC.ToList(), new DataTemplate(() =>
            {
                Grid grMtoVendedorTemplate = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                // The LightGray resource is resolved through a StaticResourceExtension. If the
                // lookup yields anything but a Color, the border falls back to Color.Default.
                StaticResourceExtension LightGrayExtension = new StaticResourceExtension();
                LightGrayExtension.Key = "LightGray";
                Frame frMtoVendedorFrame = new Frame
                {
                    BorderColor = LightGrayExtension.ProvideValue(new ServiceProvider()) as Color? ?? Color.Default,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(20, 5, 20, 5),
                    CornerRadius = 5,
                    HasShadow = false
                };

                // A margin of -10 makes the inner grid reach 10 units past each edge of the
                // Frame's content area.
                Grid grMtoVendedorGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = -10
                };

                // The converter turns "Auto" into an auto-sized row. The ?? fallback, a default
                // GridLength, is used only if the converter returns something that is not a
                // GridLength.
                grMtoVendedorGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLengthTypeConverter().ConvertFromInvariantString("Auto") as GridLength? ?? new GridLength() });
                grMtoVendedorGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLengthTypeConverter().ConvertFromInvariantString("Auto") as GridLength? ?? new GridLength() });
                grMtoVendedorGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLengthTypeConverter().ConvertFromInvariantString("Auto") as GridLength? ?? new GridLength() });
                // Two "*" columns split the card width equally between the left and right values.
                grMtoVendedorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLengthTypeConverter().ConvertFromInvariantString("*") as GridLength? ?? new GridLength() });
                grMtoVendedorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLengthTypeConverter().ConvertFromInvariantString("*") as GridLength? ?? new GridLength() });

                Label MargemTotalMtoVendedorLabel = new Label();
                MargemTotalMtoVendedorLabel.Text = "Margem Total";
                // Grid.Row and Grid.Column are attached properties, so they are set on the label
                // before it is added to the grid.
                MargemTotalMtoVendedorLabel.SetValue(Grid.RowProperty, 0);
                MargemTotalMtoVendedorLabel.SetValue(Grid.ColumnProperty, 0);
                MargemTotalMtoVendedorLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
                StaticResourceExtension LabelCardModeloExtension1 = new StaticResourceExtension();
                LabelCardModeloExtension1.Key = "LabelCardModelo";
                // If the LabelCardModelo lookup yields no Style, the cast gives null and the label
                // keeps default styling.
                MargemTotalMtoVendedorLabel.Style = LabelCardModeloExtension1.ProvideValue(new ServiceProvider()) as Style;
                grMtoVendedorGrid.Children.Add(MargemTotalMtoVendedorLabel);

				Label PoleRangeMtoVendedorLabel = new Label();
                PoleRangeMtoVendedorLabel.Text = "Pole Position Range";
                PoleRangeMtoVendedorLabel.SetValue(Grid.RowProperty, 0);
                PoleRangeMtoVendedorLabel.SetValue(Grid.ColumnProperty, 1);
                PoleRangeMtoVendedorLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
                StaticResourceExtension LabelCardModeloExtension2 = new StaticResourceExtension();
                LabelCardModeloExtension2.Key = "LabelCardModelo";
                PoleRangeMtoVendedorLabel.Style = LabelCardModeloExtension2.ProvideValue(new ServiceProvider()) as Style;
                grMtoVendedorGrid.Children.Add(PoleRangeMtoVendedorLabel);

                Label MargemTotalMtoVendedorValorLabel = new Label();
                MargemTotalMtoVendedorValorLabel.SetValue(Grid.RowProperty, 1);
                MargemTotalMtoVendedorValorLabel.SetValue(Grid.ColumnProperty, 0);
                MargemTotalMtoVendedorValorLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
                // The binding appends a percent sign to the formatted margin. For example, a
                // PcMargemFormatted of "12.5" shows "12.5%".
                MargemTotalMtoVendedorValorLabel.SetBinding(Label.TextProperty, new Binding { Path = "PcMargemFormatted", StringFormat = "{0}%" });
                MargemTotalMtoVendedorValorLabel.TextColor=Color.Black;
                MargemTotalMtoVendedorValorLabel.FontAttributes = new FontAttributesConverter().ConvertFromInvariantString("Bold") as FontAttributes? ?? new FontAttributes();
                StaticResourceExtension SmallFontStyleExtension1 = new StaticResourceExtension();
                SmallFontStyleExtension1.Key = "SmallFontStyle";
                // The style is set after TextColor and FontAttributes. In Xamarin.Forms, values
                // set locally take precedence over style setters, so the black bold text stays
                // whatever SmallFontStyle sets.
                MargemTotalMtoVendedorValorLabel.Style = SmallFontStyleExtension1.ProvideValue(new ServiceProvider(staticResources: Enumerable.Empty<KeyValuePair<string, object>>())) as Style;
                grMtoVendedorGrid.Children.Add(MargemTotalMtoVendedorValorLabel);

				Label PoleRangeMtoVendedorValorLabel = new Label();
                PoleRangeMtoVendedorValorLabel.SetValue(Grid.RowProperty, 1);
                PoleRangeMtoVendedorValorLabel.SetValue(Grid.ColumnProperty, 1);
                PoleRangeMtoVendedorValorLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
                // TEMPORESULTADOCARREADOR is shown as bound, with no string format.
                PoleRangeMtoVendedorValorLabel.SetBinding(Label.TextProperty, new Binding { Path = "TEMPORESULTADOCARREADOR" });
				PoleRangeMtoVendedorValorLabel.TextColor = Color.Black;
                PoleRangeMtoVendedorValorLabel.FontAttributes = new FontAttributesConverter().ConvertFromInvariantString("Bold") as FontAttributes? ?? new FontAttributes();
                StaticResourceExtension SmallFontStyleExtension2 = new StaticResourceExtension();
                SmallFontStyleExtension2.Key = "SmallFontStyle";
                PoleRangeMtoVendedorValorLabel.Style = SmallFontStyleExtension2.ProvideValue(new ServiceProvider(staticResources: Enumerable.Empty<KeyValuePair<string, object>>())) as Style;
                grMtoVendedorGrid.Children.Add(PoleRangeMtoVendedorValorLabel);

				Label NomeVendedorMtoVendedorLabel = new Label();
                NomeVendedorMtoVendedorLabel.SetValue(Grid.RowProperty, 2);
                NomeVendedorMtoVendedorLabel.SetValue(Grid.ColumnProperty, 0);
                // The name spans both columns and is centred both as a view and as text, so it
                // sits mid-card whatever its length.
                NomeVendedorMtoVendedorLabel.SetValue(Grid.ColumnSpanProperty, 2);
                NomeVendedorMtoVendedorLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
                NomeVendedorMtoVendedorLabel.SetValue(Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.Center);
                NomeVendedorMtoVendedorLabel.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center") as TextAlignment? ?? new TextAlignment());
                NomeVendedorMtoVendedorLabel.SetBinding(Label.TextProperty, new Binding { Path = "NMVENDEDOR" });
                NomeVendedorMtoVendedorLabel.TextColor = Color.Black;
                NomeVendedorMtoVendedorLabel.FontAttributes = new FontAttributesConverter().ConvertFromInvariantString("Bold") as FontAttributes? ?? new FontAttributes();
                StaticResourceExtension SmallFontStyleExtension3 = new StaticResourceExtension();
                SmallFontStyleExtension3.Key = "SmallFontStyle";
                NomeVendedorMtoVendedorLabel.Style = SmallFontStyleExtension3.ProvideValue(new ServiceProvider(staticResources: Enumerable.Empty<KeyValuePair<string, object>>())) as Style;
                grMtoVendedorGrid.Children.Add(NomeVendedorMtoVendedorLabel);

                // The inner grid becomes the Frame's content, and the Frame becomes the first
                // child of the root Grid returned below.
                frMtoVendedorFrame.Content = grMtoVendedorGrid;

                grMtoVendedorTemplate.Children.Add(frMtoVendedorFrame);

                return grMtoVendedorTemplate;
            }));

            TabItem tbVendasGerenteTab1 = CriaTab("Gerente", tbVendasGerentePage, false);

            // --------------------------------------------------------- //
            // |         Renderiza numa aba os dados do Gerente         | //
            // --------------------------------------------------------- //

            // Each visit replaces the Gerente tab of the one before.
            tabView.ItemSource.Where(t => t.HeaderText == "Gerente").ToList().ForEach(t => tabView.ItemSource.Remove(t));
            // Added after the removal above, so tabView holds one Gerente tab.
            tabView.AddTab(tbVendasGerenteTab1);
        }

        // Gerencia a visibilidade do texto "Não há vendas neste range" na aba "Gerente"
        private void GerenteMsgVisibility(bool isVisible)
        {
            // The third child of LabelVendaMesTotal holds the empty-period text. It is visible
            // only when no seller has a positive total.
            LabelVendaMesTotal.Children[2].IsVisible = isVisible;

            // When the message shows, both the summary grid background and the border of the Frame
            // beside LabelQtVendas become transparent; otherwise they use LightGray. The resource
            // indexer throws KeyNotFoundException if "LightGray" is absent.
            Grid frameGrid = (Grid)LabelVendaMesTotal.Parent;
            ((Frame)((Grid)LabelQtVendas.Parent).Children[0]).BorderColor = frameGrid.BackgroundColor = isVisible ? Color.Transparent : (Color)Application.Current.Resources["LightGray"];

            // Every child of the summary grid is cast to Grid, so any other child type throws
            // InvalidCastException. The children are hidden when the message shows and shown
            // otherwise.
            foreach (Grid child in frameGrid.Children)
            {
                child.IsVisible = !isVisible;
                // Hiding drops opacity to 0 at once, so the next fade-in always starts from
                // transparent. The fades are not awaited.
                if(isVisible == true)
                {
                    //grid principal
                    child.FadeTo(0, 0);
                }
                else
                {
                    //grids secundarios
                    child.FadeTo(1, 2500);
                }
            }
        }

        /// <summary>
        /// Reuses the single VendedoresCarouselView on every call: it gets the sellers as both
        /// binding context and items, the given template, and a new RelativeLayout inside a new
        /// TabItem headed "Gerente".
        /// </summary>
        private TabItem CarregaCarouselVendedores(IEnumerable<MtoVendedor> vendedores, DataTemplate template)
        {
            VendedoresCarouselView.BindingContext = vendedores;
            VendedoresCarouselView.ItemsSource = vendedores;
            VendedoresCarouselView.ItemTemplate = template;

            TabItem vendasGerentePage = new TabItem("Gerente",
                new RelativeLayout
                {
                    Children =
                    {
                        VendedoresCarouselView
                    }
                });
            return vendasGerentePage;
        }

        //----------------------------PÁGINA MEUS VALORES------------------------------------------------//
        private async Task GetVendasMTOVENDEDORAsync(string DataInicial, string DataFinal, string Filial, string Gerente, string Supervisor, string Vendedor)
        {
            // One day is added to the end date. For example, an end date on the 10th becomes the
            // 11th in the dtfinal parameter.
            DateTime dataFinalConvertida = Convert.ToDateTime(DataFinal).AddDays(1);

            // The API result starts as an empty instance, and the rows start as null until a
            // non-empty report arrives.
            HomeApiCallFiltroTelaPrincipal returnGetApi = new HomeApiCallFiltroTelaPrincipal();
            IEnumerable<RelatorioControllo> RelatorioMtoVendedor = null;
            
            try
            {
                // The query carries company, filial, user, the period as yyyyMMdd, the open,
                // closed and cancelled flags from Constant, and the hierarchy codes. tipoSaida is
                // 1 when CodNivel is 0 and 0 otherwise. The end date is reparsed from its short
                // date string, which drops the time of day.
                returnGetApi = await APIServices.GetDataFromApi<HomeApiCallFiltroTelaPrincipal>("Relatorio/relatorios-filtros?codempresa=" + Constant.EmpresaLogada + "&filial=" + Filial + "&tiporelatorio=1&usuario=" + Constant.CodUsuario + "&dtinicial=" + DateTime.Parse(DataInicial).ToString("yyyyMMdd") + "&dtfinal=" + DateTime.Parse(dataFinalConvertida.ToShortDateString()).ToString("yyyyMMdd") + "&nivelagregacao=5&agrupamento=2&aberto=" + Constant.cbOrcamentoSelecionado.ToString() + "&fechado=" + Constant.cbVendaFechadaSelecionado.ToString() + "&cancelado=" + Constant.cbVendaCancelada.ToString() + "&supervisorCodigo=" + Supervisor + "&filial=" + Filial + "&gerenteCodigo=" + Gerente + "&vendedorCodigo=" + Vendedor + "&cartCodigo=0&representanteCodigo=0" + "&tipoSaida=" + (Constant.CodNivel == 0 ? 1 : 0) + "&rota=0&hierarquiavendas=0");
                // A non-null result with zero rows leaves the list null. Only a null result shows
                // the alert and returns without touching the Vendedor tab.
                if (returnGetApi != null)
                {
                    if (returnGetApi.RelatorioControllo.Count > 0)
                    {
                        RelatorioMtoVendedor = returnGetApi.RelatorioControllo;
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("ALERTA", "Sem relatórios disponíveis nesse período!", "Fechar");
                    return;
                }
            }
            catch (Exception ex)
            {
                // After the alert the method does not return, so the steps below still run with
                // whatever rows were set before the exception.
                await Application.Current.MainPage.DisplayAlert("ALERTA", "Dados incorretos na listagem!", "Fechar", ex.Message);
            }

            // The rows passed to the carousel are the ones RetornaPoleDoRelatorio returns, not the
            // raw API rows.
            RelatorioMtoVendedor = RetornaPoleDoRelatorio(RelatorioMtoVendedor);
            TabItem vendasMeusValoresPage = CarregaCarouselVendedores(RelatorioMtoVendedor, LoadDataTemplate());
            // Must follow CarregaCarouselVendedores: VendedorMsgVisibility wraps the template
            // assigned there, and a later assignment would replace the wrap.
            VendedorMsgVisibility(RelatorioMtoVendedor.Any());

            TabItem meusValoresTab = CriaTab("Vendedor", vendasMeusValoresPage, false);

            // Each load replaces the Vendedor tab of the one before.
            tabView.ItemSource.Where(t => t.HeaderText == "Vendedor").ToList().ForEach(t => tabView.ItemSource.Remove(t));
            // Added after the removal above, so tabView holds one Vendedor tab.
            tabView.AddTab(meusValoresTab);

            // Only users at level 0 with a non-null list get the local sales row written and the
            // pole indicator check.
            if (RelatorioMtoVendedor != null && Constant.CodNivel == 0)
                await PegaMovimentoVendas();
        }

        /// <summary>
        /// With isVisible true, on every card child 2 of the inner Grid is shown and the Frame
        /// border and background are transparent. With isVisible false, that child is hidden and
        /// the card and carousel turn LightGray. In LoadDataTemplate, child 2 is the "Pole
        /// Position" caption.
        /// </summary>
        private void VendedorMsgVisibility(bool isVisible)
        {
            // Children[0] of the template root must be the Frame, and child 2 of its inner Grid is
            // the one toggled, on every card that the carousel's template creates.
            AlteraCardsDoCarousel(meuValoresFrame =>
            {
                ((Grid)meuValoresFrame.Content).Children[2].IsVisible = isVisible;
                // Frame border and background share one colour, so a card shows as one flat
                // LightGray block or as no box at all.
                meuValoresFrame.BorderColor =
                    meuValoresFrame.BackgroundColor =
                    isVisible ? Color.Transparent : (Color)Application.Current.Resources["LightGray"];
            });
            // The carousel background follows the same rule as the cards, so the whole area turns
            // LightGray when there are no rows.
            Carousel.BackgroundColor = isVisible ? Color.Transparent : (Color)Application.Current.Resources["LightGray"];
        }

        /// <summary>
        /// Same steps as the Gerente overload, but on the shared Carousel and with a tab headed
        /// "Vendedor".
        /// </summary>
        private TabItem CarregaCarouselVendedores(IEnumerable<RelatorioControllo> vendedores, DataTemplate template)
        {
            Carousel.BindingContext = vendedores;
            Carousel.ItemsSource = vendedores;
            Carousel.ItemTemplate = template;

            TabItem vendasGerentePage = new TabItem("Vendedor",
                new RelativeLayout
                {
                    Children =
                    {
                        Carousel
                    }
                });
            return vendasGerentePage;
        }

        /// <summary>
        /// Builds the Vendedor card, which has the same layout as the Gerente card but different
        /// captions. Children are added in this order: margin caption, margin value, pole caption,
        /// pole value, name, then two hidden labels. Code elsewhere reaches children by these
        /// indexes.
        /// </summary>
        private DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid Recarga = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(-10)
                };

                // Three auto-sized rows for caption, value and name.
                Recarga.RowDefinitions.Add(new RowDefinition { Height = new GridLengthTypeConverter().ConvertFromInvariantString("Auto") as GridLength? ?? new GridLength() });
                Recarga.RowDefinitions.Add(new RowDefinition { Height = new GridLengthTypeConverter().ConvertFromInvariantString("Auto") as GridLength? ?? new GridLength() });
                Recarga.RowDefinitions.Add(new RowDefinition { Height = new GridLengthTypeConverter().ConvertFromInvariantString("Auto") as GridLength? ?? new GridLength() });
                // Two equal star columns hold the left and right values.
                Recarga.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLengthTypeConverter().ConvertFromInvariantString("*") as GridLength? ?? new GridLength() });
                Recarga.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLengthTypeConverter().ConvertFromInvariantString("*") as GridLength? ?? new GridLength() });

                Label MargemTotalMtoVendedorLabel = new Label();
                MargemTotalMtoVendedorLabel.Text = "Margem";
                MargemTotalMtoVendedorLabel.SetValue(Grid.RowProperty, 0);
                MargemTotalMtoVendedorLabel.SetValue(Grid.ColumnProperty, 0);
                MargemTotalMtoVendedorLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
                StaticResourceExtension LabelCardModeloExtension1 = new StaticResourceExtension();
                LabelCardModeloExtension1.Key = "LabelCardModelo";
                MargemTotalMtoVendedorLabel.Style = LabelCardModeloExtension1.ProvideValue(new ServiceProvider()) as Style;
                Recarga.Children.Add(MargemTotalMtoVendedorLabel);

                Label MargemTotalMtoVendedorValorLabel = new Label();
                MargemTotalMtoVendedorValorLabel.SetValue(Grid.RowProperty, 1);
                MargemTotalMtoVendedorValorLabel.SetValue(Grid.ColumnProperty, 0);
                MargemTotalMtoVendedorValorLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
                // The same percent format as the Gerente card, for example "12.5" shows "12.5%".
                MargemTotalMtoVendedorValorLabel.SetBinding(Label.TextProperty, new Binding { Path = "PcMargemFormatted", StringFormat = "{0}%" });
                MargemTotalMtoVendedorValorLabel.TextColor = Color.Black;
                MargemTotalMtoVendedorValorLabel.FontAttributes = new FontAttributesConverter().ConvertFromInvariantString("Bold") as FontAttributes? ?? new FontAttributes();
                StaticResourceExtension SmallFontStyleExtension1 = new StaticResourceExtension();
                SmallFontStyleExtension1.Key = "SmallFontStyle";
                MargemTotalMtoVendedorValorLabel.Style = SmallFontStyleExtension1.ProvideValue(new ServiceProvider(staticResources: Enumerable.Empty<KeyValuePair<string, object>>())) as Style;
                Recarga.Children.Add(MargemTotalMtoVendedorValorLabel);

                Label QtdeVendasMtoVendedorLabel = new Label();
                // This caption is child 2 of the grid, the one VendedorMsgVisibility toggles.
                QtdeVendasMtoVendedorLabel.Text = "Pole Position";
                QtdeVendasMtoVendedorLabel.SetValue(Grid.RowProperty, 0);
                QtdeVendasMtoVendedorLabel.SetValue(Grid.ColumnProperty, 1);
                QtdeVendasMtoVendedorLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
                StaticResourceExtension LabelCardModeloExtension2 = new StaticResourceExtension();
                LabelCardModeloExtension2.Key = "LabelCardModelo";
                QtdeVendasMtoVendedorLabel.Style = LabelCardModeloExtension2.ProvideValue(new ServiceProvider(staticResources: Enumerable.Empty<KeyValuePair<string, object>>())) as Style;
                Recarga.Children.Add(QtdeVendasMtoVendedorLabel);

                Label QtdeVendasMtoVendedorValorLabel = new Label();
                QtdeVendasMtoVendedorValorLabel.SetValue(Grid.RowProperty, 1);
                QtdeVendasMtoVendedorValorLabel.SetValue(Grid.ColumnProperty, 1);
                QtdeVendasMtoVendedorValorLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
                // The pole value is shown as bound, with no format.
                QtdeVendasMtoVendedorValorLabel.SetBinding(Label.TextProperty, new Binding { Path = "TEMPORESULTADOCARREADOR" });
                QtdeVendasMtoVendedorValorLabel.TextColor = Color.Black;
                QtdeVendasMtoVendedorValorLabel.FontAttributes = new FontAttributesConverter().ConvertFromInvariantString("Bold") as FontAttributes? ?? new FontAttributes();
                StaticResourceExtension SmallFontStyleExtension2 = new StaticResourceExtension();
                SmallFontStyleExtension2.Key = "SmallFontStyle";
                QtdeVendasMtoVendedorValorLabel.Style = SmallFontStyleExtension2.ProvideValue(new ServiceProvider(staticResources: Enumerable.Empty<KeyValuePair<string, object>>())) as Style;
                Recarga.Children.Add(QtdeVendasMtoVendedorValorLabel);

                Label NomeVendedorMtoVendedorLabel = new Label();
                NomeVendedorMtoVendedorLabel.SetValue(Grid.RowProperty, 2);
                NomeVendedorMtoVendedorLabel.SetValue(Grid.ColumnProperty, 0);
                NomeVendedorMtoVendedorLabel.SetValue(Grid.ColumnSpanProperty, 2);
                NomeVendedorMtoVendedorLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
                NomeVendedorMtoVendedorLabel.SetValue(Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.Center);
                NomeVendedorMtoVendedorLabel.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center") as TextAlignment? ?? new TextAlignment());
                // The seller name spans both columns in row 2.
                NomeVendedorMtoVendedorLabel.SetBinding(Label.TextProperty, new Binding { Path = "NMVENDEDOR" });
                NomeVendedorMtoVendedorLabel.TextColor = Color.Black;
                NomeVendedorMtoVendedorLabel.FontAttributes = new FontAttributesConverter().ConvertFromInvariantString("Bold") as FontAttributes? ?? new FontAttributes();
                StaticResourceExtension SmallFontStyleExtension3 = new StaticResourceExtension();
                SmallFontStyleExtension3.Key = "SmallFontStyle";
                NomeVendedorMtoVendedorLabel.Style = SmallFontStyleExtension3.ProvideValue(new ServiceProvider(staticResources: Enumerable.Empty<KeyValuePair<string, object>>())) as Style;
                Recarga.Children.Add(NomeVendedorMtoVendedorLabel);

                StaticResourceExtension GrayExtension = new StaticResourceExtension();
                GrayExtension.Key = "Gray";

                // --------------------- Dados temporarios --------------------- //
                Label temporarioLabel = new Label();
                // No row or column is set, so these labels default to row 0, column 0. Being
                // hidden, they do not affect the layout.
                temporarioLabel.Text = "Pedidos/Venda";
                temporarioLabel.TextColor = GrayExtension.ProvideValue(new ServiceProvider()) as Color? ?? Color.Default;
                temporarioLabel.IsVisible = false;
                Recarga.Children.Add(temporarioLabel);

                Label temporarioValor = new Label();
                // The gray colour is resolved through the extension. If the lookup yields anything
                // but a Color, Color.Default is used.
                temporarioValor.TextColor = GrayExtension.ProvideValue(new ServiceProvider()) as Color? ?? Color.Default;
                temporarioValor.IsVisible = false;
                Recarga.Children.Add(temporarioValor);

                // Unlike the Gerente card, the border comes straight from Constant.Resources with
                // a hard cast, which throws if the key is missing or the value is not a Color.
                Frame Meuvalores = new Frame
                {
                    BorderColor = (Color)Constant.Resources["LightGray"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(20, 5, 20, 5),
                    CornerRadius = 5,
                    HasShadow = false,
                    Content = Recarga
                };

                // The Frame is Children[0] of the root Grid, which is the shape
                // AlteraCardsDoCarousel casts to.
                return new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        Meuvalores
                    }
                };
            });
        }

        //---------------------------------EVENTOS-----------------------------------//
        private void InfosDosVendedoresCarouselView_PositionSelected(System.Object sender, System.EventArgs e)
        {
            // Every child of LimitIndicators is cast to Image. The one at Carousel.Position gets
            // the filled dot and all the others get the empty dot, so exactly one is filled while
            // the position is in range.
            for (int i = 0; i < LimitIndicators.Children.Count; i++)
            {
                if (Carousel.Position == i)
                {
                    ((Image)LimitIndicators.Children[i]).Source = RetornaArquivosDoResources.ReturnResourceImages("DRAREZA.Assets.bolinha_cinza_cheia.png");
                }
                else
                {
                    ((Image)LimitIndicators.Children[i]).Source = RetornaArquivosDoResources.ReturnResourceImages("DRAREZA.Assets.bolinha_cinza_vazia.png");
                }
            }
        }

		/// <summary>
		/// Forwards the pinch scale and origin to tabView's second gesture recognizer, which must
		/// be a PinchGestureRecognizer or the cast throws.
		/// </summary>
		void PinchUpdated(System.Object sender, PinchGestureUpdatedEventArgs e)
		{
            ((PinchGestureRecognizer)tabView.GestureRecognizers[1]).SendPinch(tabView, e.Scale, e.ScaleOrigin);
        }

		/// <summary>
		/// A swipe is turned into a tap on tabView's first gesture recognizer, which must be a
		/// TapGestureRecognizer.
		/// </summary>
		void OnForceRefresh(System.Object sender, Xamarin.Forms.SwipedEventArgs e)
        {
            ((TapGestureRecognizer)tabView.GestureRecognizers[0]).SendTapped(tabView);
        }

        // @Filial => Retorna "" no Caso de Gerente (-1 ou -2) no Filtro de Filial
        // e apenas [FilialSelecionada] caso o usuário tenha selecionado alguma
        private async void VendaSelecionada(System.Object sender, System.EventArgs e)
        {
            // When offline, the alert is queued on the main thread and no page is opened.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.DisplayAlert("Ops!", "Verifique se o dispositivo está conectado à Internet e tente novamente.", "Fechar"));
                return;
            }

            // The tapped Frame's binding context is the card's row. If it is not a
            // RelatorioControllo, the cast gives null and the member reads below throw
            // NullReferenceException.
            RelatorioControllo VendaSelecionada = ((Frame)sender).BindingContext as RelatorioControllo;
            // Opens a modal page with the period from RetornaDataInicial and RetornaDataFinal,
            // every CDFILIAL in Filiais, and the row's supervisor, seller and pole values.
            await Navigation.PushModalAsync(new NavigationPage(new VendasPorPeriodoForVendedorPage(RetornaDataInicial(), RetornaDataFinal(), Filiais.Select(f => f.CDFILIAL), VendaSelecionada.IDSUPERVISOR, VendaSelecionada.IDVENDEDOR, VendaSelecionada.TEMPORESULTADOCARREADOR, Constant.GerenciarEmpresa)));
        }

        /// <summary>
        /// Closes the filter dialog whenever the page leaves the screen, so it is not left open
        /// behind another page.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (_dialogFiltro != null)
                _dialogFiltro.IsPresented = false; // Isso serve para o caso do usuario clique no icone e volte
        }

        //---------------------------------HELPERS-----------------------------------//
        private DlogFiltro ChamaPopUpFiltroPersonalizado()
        {
            base.OnAppearing();
            // The cancel handler is passed first and the OK handler second.
            DlogFiltro Dlog = new DlogFiltro(
                    new EventHandler(DlogFiltroBotaoCancelarClick),
                    new EventHandler(DlogFiltroBotaoOKClick)
                );
            NavigationPage _nvgDlogFiltro = new NavigationPage(Dlog);
            return Dlog;
        }

        /// <summary>
        /// Both codes are parsed before the try, so a non-numeric user or company code throws
        /// FormatException out of this method instead of showing the alert.
        /// </summary>
        private async Task PegaMovimentoVendas()
        {
            List<Models.VendaModel> VendaSelecionada = new List<Models.VendaModel>();
            int cdUsuario = Int32.Parse(Constant.CodUsuario);
            int cdEmpresa = Int32.Parse(Constant.EmpresaLogada);

            try
            {
                // Inserts the row built by retornaVendaUsuario, then reads the balances back with
                // 3, the same value that row carries in CONTADORTABELA.
                await App.Database.InsertMovVendedores(retornaVendaUsuario(VendaSelecionada, cdUsuario, cdEmpresa));
                VendaSelecionada = await App.Database.GetMovVendedoresSaldo(3, cdUsuario, cdEmpresa);
                if (VendaSelecionada != null )
                {
                    // An empty list makes LastOrDefault return null, so the Saldo read throws,
                    // which lands in the catch below and shows the alert.
                    var MovimentoVenda = (VendaSelecionada.LastOrDefault()).Saldo;

                    // Without braces, only the next line depends on this check. When the indicator
                    // is disabled, every card's Frame content is hidden through the template wrap.
                    if (Constant.IndicadorPoleRange == (int)IndicadorPoleRange.Deshabilitado)
                    AlteraCardsDoCarousel(meuValoresFrame => meuValoresFrame.Content.IsVisible = false);
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Ops!", "Não existem dados na tabela de venda para o usuario.", "OK");
            }
        }

        // Wraps the carousel's template so that the change reaches every card it creates.
        private void AlteraCardsDoCarousel(Action<Frame> alteracao)
        {
            // The current template is captured before it is replaced. Each card is made by it and
            // then changed, so repeated calls nest: the visibility change and the pole hide both
            // apply, in the order they were called.
            DataTemplate template = Carousel.ItemTemplate;
            Carousel.ItemTemplate = new DataTemplate(() =>
            {
                // The cast needs the template root to be a Grid whose first child is a Frame, as
                // in LoadDataTemplate.
                Grid card = (Grid)template.CreateContent();
                alteracao((Frame)card.Children[0]);
                return card;
            });
        }

        /// <summary>
        /// Appends one row to the given list and returns that same list, so the caller's list is
        /// changed as well. The row carries counter 3, TomorrowSales as a value, the same value as
        /// a "C2" string, and both codes.
        /// </summary>
        public List<Models.VendaModel> retornaVendaUsuario(List<Models.VendaModel> UsuarioLogado, int cdUsuario, int cdEmpresa)
        {
            List<Models.VendaModel> VendaSelecionada = UsuarioLogado;

            VendaSelecionada.Add(new Models.VendaModel
            {
                CONTADORTABELA = 3,
                VALOR = Constant.TomorrowSales,
                TOMORROWSALESTRING = Constant.TomorrowSales.ToString("C2"),
                CDEMPRESA = cdEmpresa,
                CDUSUARIO = cdUsuario
            }); ;
            return VendaSelecionada;
        }
    }
}
