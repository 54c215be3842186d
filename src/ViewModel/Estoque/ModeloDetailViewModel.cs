/*
 * Loads the detail rows for one model: the constructor keeps the model and starts a single async
 * fetch keyed by its CDMODELOVEICULO, whose answer replaces Modelos and notifies the view.
 */
using DRAREZA.Model;
using System.Collections.ObjectModel;

namespace DRAREZA.ViewModel.Estoque
{
    public class ModeloDetailViewModel : BaseViewModel
    {
        private ObservableCollection<ModeloDetail> _modelos;

        public ObservableCollection<ModeloDetail> Modelos
        {
            get { return _modelos; }
            set
            {
                _modelos = value;
                Notify("Modelos");
            }
        }

        public Modelo Modelo { get; set; }

        /// <summary>
        /// Modelo must be assigned before InitProperties because the fetch reads
        /// Modelo.CDMODELOVEICULO; InitCommands is not called since the screen has no commands.
        /// </summary>
        public ModeloDetailViewModel(Modelo modelo)
        {
            Modelo = modelo;
            InitProperties();
        }

        protected override void InitCommands()
        {
        }

        protected override void InitProperties()
        {
            InitModelos();
        }

        private async void InitModelos()
        {
            if (Validadores.InternetValidacao.IsConnected())
            {
                (var Response, var modelos) = await ApiEstoque.BuscarModelo(Modelo.CDMODELOVEICULO);

                Modelos = modelos;
            }
            else
            {
                Validadores.InternetValidacao.ExibirSemInternetDisplayAlert();
            }
        }
    }
}
