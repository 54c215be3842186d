/*
 * Lists the models of one store: the constructor keeps the store, creates the card command and
 * starts an async fetch keyed by the store's CDEMPRESA. Tapping a card opens the same model detail
 * page as the main stock screen.
 */
using DRAREZA.Model;
using DRAREZA.Validadores;
using DRAREZA.Validadores.EnumValidadores;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DRAREZA.ViewModel.Estoque
{
    public class ModeloViewModel : BaseViewModel
    {
        private ObservableCollection<Modelo> _modelos;

        public ObservableCollection<Modelo> Modelos
        {
            get { return _modelos; }
            set
            {
                _modelos = value;
                Notify("Modelos");
            }
        }

        public ICommand ModeloCardCommand { get; set; }

        public Loja Loja { get; set; }

        /// <summary>
        /// Loja is set first because InitModelos reads Loja.CDEMPRESA; the fetch is not awaited, so
        /// Modelos is filled after the constructor returns.
        /// </summary>
        public ModeloViewModel(Loja loja)
        {
            Loja = loja;
            InitCommands();
            InitProperties();
        }

        protected override void InitCommands()
        {
            ModeloCardCommand = new Command<Modelo>(ModeloCardAction);
        }

        protected override void InitProperties()
        {
            InitModelos();
        }

        private async void InitModelos()
        {
            // Offline, an alert is shown and Modelos stays null.
            if (InternetValidacao.IsConnected())
            {
                (var Response, var modelos) = await ApiEstoque.BuscarModelosDaLoja(Loja.CDEMPRESA);

                Modelos = modelos;
            }
            else
            {
                InternetValidacao.ExibirSemInternetDisplayAlert();
            }
        }

        /// <summary>
        /// Navigation failures are caught and shown as the generic error alert.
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
    }
}
