/*
 * Feeds the home screen: a three-card carousel of sales quantities for today, month and quarter,
 * the month's margin and the count of new vehicles, each filled by its own unawaited async load.
 * Its two commands push the stock and sales pages onto the current navigation stack.
 */
using DRAREZA.Enum;
using DRAREZA.Model;
using DRAREZA.Model.VendaCarrosel;
using DRAREZA.Validadores;
using DRAREZA.Validadores.EnumValidadores;
using DRAREZA.View.Estoque;
using DRAREZA.View.Venda;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DRAREZA.ViewModel.Home
{
    class HomeViewModel : BaseViewModel
    {
        private ObservableCollection<Periodo> _vendas;
        /// <summary>
        /// Held as already formatted text, taken from PcMargemFormatted, not as a number.
        /// </summary>
        private string _PCMARGEM;

        private int _QTDNOVOSVEICULOS;
        public ObservableCollection<Periodo> Vendas
        {
            get { return _vendas; }
            set
            {
                _vendas = value;
                Notify("Vendas");
            }
        }

        public string PCMARGEM
        {
            get { return _PCMARGEM; }
            set
            {
                _PCMARGEM = value;
                Notify("PCMARGEM");
            }
        }

        public int QTDNOVOSVEICULOS
        {
            get { return _QTDNOVOSVEICULOS; }
            set
            {
                _QTDNOVOSVEICULOS = value;
                Notify("QTDNOVOSVEICULOS");
            }
        }

        public ICommand EstoqueCommand { get; set; }
        public ICommand VendaCommand { get; set; }

        public HomeViewModel()
        {
            InitCommands();
            InitProperties();
        }

        protected override void InitCommands()
        {
            EstoqueCommand = new Command(IrParaEstoqueAction);
            VendaCommand = new Command(IrParaVendaAction);
        }



        /// <summary>
        /// Both loads start without waiting on each other, so either may finish first.
        /// </summary>
        protected override void InitProperties()
        {
            InitVendasAsync();
            InitQuantidadeVeiculosNovos();
        }

        private async void InitVendasAsync()
        {
            // Three blank periods are set before the network check so the carousel has its three
            // cards at once; offline they are all that remains.
            Vendas = new ObservableCollection<Periodo>
            {
                new Periodo(),
                new Periodo(),
                new Periodo()
            };

            if (InternetValidacao.IsConnected())
            {
                // Only the venda part of the returned pair is kept; the HTTP response is dropped.
                VendaCarrosel carrosel = (await ApiVeiculo.BuscarNumerosDeVendaDeVeiculo()).venda;

                // Each card falls back to 0 when the answer or that period is missing; for
                // example, if carrosel.Trimestre is null the "trimestre" card gets QTINSUMO 0
                // while the other two keep their values.
                Vendas = new ObservableCollection<Periodo>
                {
                    (new Dia {
                        QTINSUMO = carrosel != null && carrosel.Dia != null ? carrosel.Dia.QTINSUMO : 0,
                        TipoPeriodo = "hoje"
                    }),
                    (new Mes
                    {
                        QTINSUMO = carrosel != null && carrosel.Mes != null ? carrosel.Mes.QTINSUMO : 0,
                        TipoPeriodo = "mês"
                    }),
                    (new Trimestre
                    {
                        QTINSUMO = carrosel != null && carrosel.Trimestre != null ? carrosel.Trimestre.QTINSUMO : 0,
                        TipoPeriodo = "trimestre"
                    })
                };
                // The margin comes from the month period only, with "0" as its text when that
                // period is missing.
                PCMARGEM = carrosel != null && carrosel.Mes != null ? carrosel.Mes.PcMargemFormatted : "0";
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
        }

        private async void InitQuantidadeVeiculosNovos()
        {
            if (InternetValidacao.IsConnected())
            {
                (var Response, var qtd) = await ApiEstoque.BuscarNumeroDeVeiculosNovos();

                // Same fetch as the stock screen; offline the count stays at 0.
                QTDNOVOSVEICULOS = qtd;
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
        }

        private async void IrParaEstoqueAction()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new EstoqueVeiculoPage());
        }

        private async void IrParaVendaAction()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new VendaPage());
        }
    }
}
