/*
 * Fetches stock data from the API: the count of new vehicles, the model list, one model's detail
 * rows, the store list and the models of one store. Every method follows the same path. It opens
 * an authenticated client from ApiBase, sends a GET to a relative path, deserializes the JSON body
 * only on a success status, and returns the raw response with the result so callers can check
 * status codes. On a non-success status the result keeps its default (0 or an empty collection).
 * Any exception shows the generic error toast and is replaced by a new HttpRequestException.
 */
using Newtonsoft.Json;
using DRAREZA.Enum;
using DRAREZA.Model;
using DRAREZA.Model.VendaCarrosel;
using DRAREZA.Validadores;
using DRAREZA.Validadores.EnumValidadores;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;

namespace DRAREZA.Api
{
    public class ApiEstoque : ApiBase
    {
        /// <summary>
        /// The body is read as a bare JSON number, so a response body of 7 gives a count of 7.
        /// </summary>
        public async Task<(HttpResponseMessage response, int numeroDeVeiculosNovos)> BuscarNumeroDeVeiculosNovos()
        {
            // Disposing the client when the method ends also disposes its handler, so nothing is
            // shared between calls.
            using (var _client = CreateHttpClient())
            {
                try
                {
                    // ConfigureAwait(false) lets the rest of the method, including the toast in
                    // the catch, continue on a thread-pool thread.
                    var response = await _client.GetAsync(CaminhoVeiculosNovos).ConfigureAwait(false);
                    var numeroDeVeiculosNovos = 0;
                    if (response.IsSuccessStatusCode)
                    {
                        numeroDeVeiculosNovos = JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                    }

                    return (response, numeroDeVeiculosNovos);
                }
                catch (Exception)
                {
                    Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
                    // Callers see the same exception type for network failures, JSON parse errors
                    // and anything else thrown inside the try.
                    throw new HttpRequestException();
                }
            }
        }

        /// <summary>
        /// Returns every model as one collection. A non-success status gives an empty collection,
        /// not null.
        /// </summary>
        public async Task<(HttpResponseMessage response, ObservableCollection<Modelo> geral)> BuscarModelos()
        {
            using (var _client = CreateHttpClient())
            {
                try
                {
                    var response = await _client.GetAsync(CaminhoModelo).ConfigureAwait(false);
                    var geral = new ObservableCollection<Modelo>();
                    if (response.IsSuccessStatusCode)
                    {
                        geral = JsonConvert.DeserializeObject<ObservableCollection<Modelo>>(await response.Content.ReadAsStringAsync());
                    }

                    return (response, geral);
                }
                catch (Exception)
                {
                    Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
                    throw new HttpRequestException();
                }
            }
        }

        /// <summary>
        /// The path is built by plain concatenation, so CaminhoModelo must already end with its
        /// separator. For modeloId "12" the request goes to CaminhoModelo + "12/". The result is a
        /// collection of detail rows, not a single model.
        /// </summary>
        public async Task<(HttpResponseMessage response, ObservableCollection<ModeloDetail> geral)> BuscarModelo(string modeloId)
        {
            using (var _client = CreateHttpClient())
            {
                try
                {
                    var response = await _client.GetAsync(CaminhoModelo + modeloId + "/").ConfigureAwait(false);
                    var geral = new ObservableCollection<ModeloDetail>();
                    if (response.IsSuccessStatusCode)
                    {
                        geral = JsonConvert.DeserializeObject<ObservableCollection<ModeloDetail>>(await response.Content.ReadAsStringAsync());
                    }

                    return (response, geral);
                }
                catch (Exception)
                {
                    Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
                    throw new HttpRequestException();
                }
            }
        }

        /// <summary>
        /// Lists the stores from CaminhoEmpresa. A non-success status yields an empty collection.
        /// </summary>
        public async Task<(HttpResponseMessage response, ObservableCollection<Loja> geral)> BuscarLojas()
        {
            using (var _client = CreateHttpClient())
            {
                try
                {
                    var response = await _client.GetAsync(CaminhoEmpresa).ConfigureAwait(false);
                    var geral = new ObservableCollection<Loja>();
                    if (response.IsSuccessStatusCode)
                    {
                        geral = JsonConvert.DeserializeObject<ObservableCollection<Loja>>(await response.Content.ReadAsStringAsync());
                    }

                    return (response, geral);
                }
                catch (Exception)
                {
                    Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
                    throw new HttpRequestException();
                }
            }
        }

        /// <summary>
        /// Same path scheme as BuscarModelo, built with string.Format: empresaId 3 gives
        /// CaminhoEmpresa + "3/". The body is read as Modelo items, the same shape as
        /// BuscarModelos.
        /// </summary>
        public async Task<(HttpResponseMessage response, ObservableCollection<Modelo> geral)> BuscarModelosDaLoja(int empresaId)
        {
            using (var _client = CreateHttpClient())
            {
                try
                {
                    var response = await _client.GetAsync(string.Format("{0}{1}/", CaminhoEmpresa, empresaId)).ConfigureAwait(false);
                    var geral = new ObservableCollection<Modelo>();
                    if (response.IsSuccessStatusCode)
                    {
                        geral = JsonConvert.DeserializeObject<ObservableCollection<Modelo>>(await response.Content.ReadAsStringAsync());
                    }

                    return (response, geral);
                }
                catch (Exception)
                {
                    Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
                    throw new HttpRequestException();
                }
            }
        }
    }
}
