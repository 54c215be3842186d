/*
 * Drives the sales screen: a three-card carousel of margin value and percentage for today, month
 * and quarter, plus margin breakdowns by company, model and seller for a chosen date range. Each
 * date is kept twice, as dd/MM/yyyy text for display and picker bounds and as an "s"-format string
 * sent to the API and used to preselect the picker. Confirming a date, once both ends are set,
 * restarts all three breakdown loads; each load remembers the range it asked for and discards an
 * answer whose range has since changed.
 */
using Acr.UserDialogs;
using DRAREZA.Api;
using DRAREZA.Enum;
using DRAREZA.Model;
using DRAREZA.Model.VendaCarrosel;
using DRAREZA.Validadores;
using DRAREZA.Validadores.EnumValidadores;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DRAREZA.ViewModel.Venda
{
    public class VendaViewModel : BaseViewModel
    {
        private ObservableCollection<Periodo> _vendas;

        /// <summary>
        /// The three breakdowns share the VendaModel type, but each reads only its own list:
        /// Empresa, Modelo or Vendedor.
        /// </summary>
        private VendaModel _empresas;
        private VendaModel _modelos;
        private VendaModel _vendedores;

        private String _dataInicio;
        private String _dataFim;

        /// <summary>
        /// True when the matching list came back null or empty; left false until a load finishes.
        /// </summary>
        private bool _isEmptyEmpresas;
        private bool _isEmptyModelos;
        private bool _isEmptyVendedores;

        public ObservableCollection<Periodo> Vendas
        {
            get { return _vendas; }
            set
            {
                _vendas = value;
                Notify("Vendas");
            }
        }

        public VendaModel Empresas
        {
            get { return _empresas; }
            set
            {
                _empresas = value;
                Notify("Empresas");
            }
        }

        public VendaModel Modelos
        {
            get { return _modelos; }
            set
            {
                _modelos = value;
                Notify("Modelos");
            }
        }

        public VendaModel Vendedores
        {
            get { return _vendedores; }
            set
            {
                _vendedores = value;
                Notify("Vendedores");
            }
        }

        /// <summary>
        /// Notify() with no argument sends "DataInicio" through CallerMemberName; the same holds
        /// for the other setters below.
        /// </summary>
        public String DataInicio
        {
            get { return _dataInicio; }
            set
            {
                _dataInicio = value;
                Notify();
            }
        }
        public String DataFim
        {
            get { return _dataFim; }
            set
            {
                _dataFim = value;
                Notify();
            }
        }

        public bool IsEmptyEmpresas
        {
            get { return _isEmptyEmpresas; }
            set
            {
                _isEmptyEmpresas = value;
                Notify();
            }
        }

        public bool IsEmptyModelos
        {
            get { return _isEmptyModelos; }
            set
            {
                _isEmptyModelos = value;
                Notify();
            }
        }

        public bool IsEmptyVendedores
        {
            get { return _isEmptyVendedores; }
            set
            {
                _isEmptyVendedores = value;
                Notify();
            }
        }

        /// <summary>
        /// Set only by SetDateInicio and SetDateFim, in the sortable yyyy-MM-ddTHH:mm:ss form;
        /// these are the values sent as DTINICIO and DTFIM.
        /// </summary>
        public string DataInicioUTC { get; set; }
        public string DataFimUTC { get; set; }
        public ICommand DataInicioCommand { get; set; }
        public ICommand DataFimCommand { get; set; }

        public VendaViewModel()
        {
            InitCommands();
            InitProperties();
        }

        protected override void InitCommands()
        {
            DataInicioCommand = new Command(ShowDataInicioPicker);
            DataFimCommand = new Command(ShowDataFimPicker);
        }

        /// <summary>
        /// Order matters: SetDateInicio runs while DataFim is still null, so it loads nothing, and
        /// SetDateFim then sees DataInicio set and starts the three breakdown loads once, for today
        /// to today.
        /// </summary>
        protected override void InitProperties()
        {
            InitVendasAsync();
            // DateTime.Today is midnight, so both range strings end in T00:00:00.
            var dateNow = DateTime.Today;
            SetDateInicio(new DatePromptResult(true, dateNow));
            SetDateFim(new DatePromptResult(true, dateNow));
        }

        /// <summary>
        /// The end date caps the start picker, so a start after the end cannot be chosen; it is
        /// parsed back from the display text, which works because ToString and ParseExact both take
        /// the separator for "/" from the current culture. The preselected date comes from the "s"
        /// string, which DateTime.Parse reads.
        /// </summary>
        private void ShowDataInicioPicker()
        {
            UserDialogs.Instance.DatePrompt(new DatePromptConfig
            {
                OnAction = (result) =>
                {
                    SetDateInicio(result);
                },
                MaximumDate = DateTime.ParseExact(DataFim, "dd/MM/yyyy", null),
                IsCancellable = true,
                CancelText = "Cancelar",
                SelectedDate = DateTime.Parse(DataInicioUTC)
            });
        }

        /// <summary>
        /// Mirror of ShowDataInicioPicker: the start date sets the lower bound of the end picker.
        /// </summary>
        private void ShowDataFimPicker()
        {
            UserDialogs.Instance.DatePrompt(new DatePromptConfig
            {
                OnAction = (result) =>
                {
                    SetDateFim(result);
                },
                MinimumDate = DateTime.ParseExact(DataInicio, "dd/MM/yyyy", null),
                IsCancellable = true,
                CancelText = "Cancelar",
                SelectedDate = DateTime.Parse(DataFimUTC)
            });
        }

        /// <summary>
        /// A result with Ok false leaves both strings and the lists as they were.
        /// </summary>
        private void SetDateInicio(DatePromptResult result)
        {
            if (result.Ok)
            {
                DataInicio = result.SelectedDate.ToString("dd/MM/yyyy");
                DataInicioUTC = String.Format("{0:s}", result.SelectedDate);
                if (!string.IsNullOrEmpty(DataFim))
                {
                    // The three loads are started together and not awaited, so their answers can
                    // arrive in any order.
                    InitEmpresaAsync();
                    InitModeloAsync();
                    InitVendedorAsync();
                }
            }
        }

        /// <summary>
        /// Same as SetDateInicio for the end of the range; see InitProperties for why the empty
        /// check matters at start.
        /// </summary>
        private void SetDateFim(DatePromptResult result)
        {
            if (result.Ok)
            {
                DataFim = result.SelectedDate.ToString("dd/MM/yyyy");
                DataFimUTC = String.Format("{0:s}", result.SelectedDate);
                if (!string.IsNullOrEmpty(DataInicio))
                {
                    InitEmpresaAsync();
                    InitModeloAsync();
                    InitVendedorAsync();
                }
            }
        }

        /// <summary>
        /// Unlike the home screen, no placeholder cards are set, so Vendas stays null until the
        /// answer arrives, and stays null offline.
        /// </summary>
        private async void InitVendasAsync()
        {
            if (InternetValidacao.IsConnected())
            {
                VendaCarrosel carrosel = (await ApiVeiculo.BuscarNumerosDeVendaDeVeiculo()).venda;

                // Each value falls back to 0 when the answer or its period is missing; for
                // example, a null carrosel.Dia gives the "hoje" card VLMARGEM 0 and PCMARGEM 0.
                Vendas = new ObservableCollection<Periodo>
                {
                    (new Dia
                    {
                        VLMARGEM = carrosel != null && carrosel.Dia != null ? carrosel.Dia.VLMARGEM : 0,
                        PCMARGEM = carrosel != null && carrosel.Dia != null ? carrosel.Dia.PCMARGEM : 0,
                        TipoPeriodo = "hoje"
                    }),
                    (new Mes
                    {
                        VLMARGEM = carrosel != null && carrosel.Mes != null ? carrosel.Mes.VLMARGEM : 0,
                        PCMARGEM = carrosel != null && carrosel.Mes != null ? carrosel.Mes.PCMARGEM : 0,
                        TipoPeriodo = "mês"
                    }),
                    (new Trimestre
                    {
                        VLMARGEM = carrosel != null && carrosel.Trimestre != null ? carrosel.Trimestre.VLMARGEM : 0,
                        PCMARGEM = carrosel != null && carrosel.Trimestre != null ? carrosel.Trimestre.PCMARGEM : 0,
                        TipoPeriodo = "trimestre"
                    })
                };
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
        }

        private async void InitEmpresaAsync()
        {
            if (InternetValidacao.IsConnected())
            {
                // The range is copied before the await so the request and the check below use the
                // same pair; for example, if the end date is changed while this call is pending,
                // DataFimUTC no longer matches dataFim and this answer is dropped, leaving the
                // load started by that change to fill the list.
                string dataInicio = DataInicioUTC, dataFim = DataFimUTC;
                (var Response, var vendaModel) = await ApiVeiculo.BuscarMargem(new Margem
                {
                    TPAGRUPAMENTO = EnumAgrupamento.EMPRESA.ToString(),
                    DTINICIO = dataInicio,
                    DTFIM = dataFim
                });

                // A range that was changed while its answer came stays out of the list.
                if (dataInicio != DataInicioUTC || dataFim != DataFimUTC)
                    return;

                Empresas = vendaModel;

                // For example, an answer whose Empresa list has zero items sets IsEmptyEmpresas to
                // true, and a later answer with items sets it back to false.
                IsEmptyEmpresas = Empresas.Empresa == null || Empresas.Empresa.Count == 0;
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
        }

        /// <summary>
        /// Same as InitEmpresaAsync, grouped by MODELO and filling Modelos and IsEmptyModelos.
        /// </summary>
        private async void InitModeloAsync()
        {
            if (InternetValidacao.IsConnected())
            {
                string dataInicio = DataInicioUTC, dataFim = DataFimUTC;
                (var Response, var vendaModel) = await ApiVeiculo.BuscarMargem(new Margem
                {
                    TPAGRUPAMENTO = EnumAgrupamento.MODELO.ToString(),
                    DTINICIO = dataInicio,
                    DTFIM = dataFim
                });

                // A range that was changed while its answer came stays out of the list.
                if (dataInicio != DataInicioUTC || dataFim != DataFimUTC)
                    return;

                Modelos = vendaModel;

                IsEmptyModelos = Modelos.Modelo == null || Modelos.Modelo.Count == 0;
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }


        }

        /// <summary>
        /// Same as InitEmpresaAsync, grouped by VENDEDOR and filling Vendedores and
        /// IsEmptyVendedores.
        /// </summary>
        private async void InitVendedorAsync()
        {
            if (InternetValidacao.IsConnected())
            {
                string dataInicio = DataInicioUTC, dataFim = DataFimUTC;
                (var Response, var vendaModel) = await ApiVeiculo.BuscarMargem(new Margem
                {
                    TPAGRUPAMENTO = EnumAgrupamento.VENDEDOR.ToString(),
                    DTINICIO = dataInicio,
                    DTFIM = dataFim
                });

                // A range that was changed while its answer came stays out of the list.
                if (dataInicio != DataInicioUTC || dataFim != DataFimUTC)
                    return;

                Vendedores = vendaModel;

                IsEmptyVendedores = Vendedores.Vendedor == null || Vendedores.Vendedor.Count == 0;
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
        }
    }
}
