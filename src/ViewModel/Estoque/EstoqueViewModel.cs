/*
 * Drives the stock screen: on construction it starts three independent loads (new-vehicle count,
 * models and stores), each of which checks connectivity, calls ApiEstoque and assigns a bound
 * property that notifies the view when the answer arrives. Tapping a model card pushes its detail
 * page, and tapping a store card pushes a page given that store.
 */
using DRAREZA.Model;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using System;
using DRAREZA.Validadores;
using DRAREZA.Validadores.EnumValidadores;

namespace DRAREZA.ViewModel.Estoque
{
    public class EstoqueViewModel : BaseViewModel
    {
        private int _qtdVeiculosNovos;
        private ObservableCollection<Modelo> _modelos;
        private ObservableCollection<Loja> _lojas;

        public int QtdVeiculosNovos
        {
            get { return _qtdVeiculosNovos; }
            set
            {
                _qtdVeiculosNovos = value;
                Notify("QtdVeiculosNovos");
            }
        }
        public ObservableCollection<Modelo> Modelos
        {
            get { return _modelos; }
            set
            {
                _modelos = value;
                Notify("Modelos");
            }
        }

        public ObservableCollection<Loja> Lojas
        {
            get { return _lojas; }
            set
            {
                _lojas = value;
                Notify("Lojas");
            }
        }

        public ICommand ModeloCardCommand { get; set; }
        public ICommand LojaCardCommand { get; set; }

        /// <summary>
        /// Commands are created before the loads start; the loads are async void and not awaited,
        /// so the constructor returns at once and the properties fill in later, in whatever order
        /// the answers arrive.
        /// </summary>
        public EstoqueViewModel()
        {
            InitCommands();
            InitProperties();
        }

        protected override void InitCommands()
        {
            ModeloCardCommand = new Command<Modelo>(ModeloCardAction);
            LojaCardCommand = new Command<Loja>(LojaCardAction);
        }

        protected override void InitProperties()
        {
            InitQuantidadeVeiculosNovos();
            InitModelos();
            InitLojas();
        }

        /// <summary>
        /// Only the count from the returned pair is used; offline, an alert is shown and
        /// QtdVeiculosNovos keeps its default of 0.
        /// </summary>
        private async void InitQuantidadeVeiculosNovos()
        {
            if (InternetValidacao.IsConnected())
            {
                (var Response, var qtd) = await ApiEstoque.BuscarNumeroDeVeiculosNovos();

                QtdVeiculosNovos = qtd;
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
        }

        /// <summary>
        /// Offline, an alert is shown and Modelos stays null.
        /// </summary>
        private async void InitModelos()
        {
            if (InternetValidacao.IsConnected())
            {
                (var Response, var modelos) = await ApiEstoque.BuscarModelos();

                Modelos = modelos;
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
        }

        /// <summary>
        /// Same pattern as InitModelos, filling Lojas from the store list.
        /// </summary>
        private async void InitLojas()
        {
            if (InternetValidacao.IsConnected())
            {
                (var Response, var lojas) = await ApiEstoque.BuscarLojas();

                Lojas = lojas;
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
        }

        /// <summary>
        /// Errors while creating or pushing the detail page are caught here and shown as the
        /// generic error alert instead of escaping the async void method.
        /// </summary>
        private async void ModeloCardAction(Modelo modelo)
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushAsync(new View.Estoque.ModeloDetail.ModeloDetail(modelo));
            }
            catch (Exception)
            {
                Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
            }
        }

        /// <summary>
        /// Passes the tapped store to the ModelosLoja page; failures show the generic error alert
        /// as in ModeloCardAction.
        /// </summary>
        private async void LojaCardAction(Loja loja)
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushAsync(new View.Estoque.ModelosLoja.Modelo(loja));
            }
            catch (Exception)
            {
                Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
            }
        }
    }
}
