/*
 * Fetches sales figures. It gets the day, month and quarter carousel totals with a GET, and a
 * margin breakdown for a grouping and date range with a POST. Both calls use the authenticated
 * client from ApiBase and return the raw response with a result that stays a fresh default object
 * unless the call succeeds.
 */
using Newtonsoft.Json;
using DRAREZA.Enum;
using DRAREZA.Model.VendaCarrosel;
using DRAREZA.Model;
using DRAREZA.Validadores.EnumValidadores;
using DRAREZA.Validadores;
using System;
using System.Net.Http;
using System.Text;
using System.Net;
using System.Threading.Tasks;

namespace DRAREZA.Api
{
    public class ApiVeiculo : ApiBase
    {
        /// <summary>
        /// The response JSON must hold Dia, Mes and Trimestre objects. Missing ones stay null in
        /// the returned VendaCarrosel.
        /// </summary>
        public async Task<(HttpResponseMessage response, VendaCarrosel venda)> BuscarNumerosDeVendaDeVeiculo()
        {
            using (var _client = CreateHttpClient())
            {
                try
                {
                    var response = await _client.GetAsync(CaminhoVendaVeiculo).ConfigureAwait(false);
                    var venda = new VendaCarrosel();
                    if (response.IsSuccessStatusCode)
                    {
                        venda = JsonConvert.DeserializeObject<VendaCarrosel>(await response.Content.ReadAsStringAsync());
                    }

                    return (response, venda);
                }
                catch (Exception)
                {
                    Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
                    throw new HttpRequestException();
                }
            }
        }

        /// <summary>
        /// The Margem object is serialized as the JSON body. A 204 No Content counts as success but
        /// has no body to parse, so it is skipped and a VendaModel with null lists is returned.
        /// </summary>
        public async Task<(HttpResponseMessage response, VendaModel venda)> BuscarMargem(Margem margem)
        {
            using (var _client = CreateHttpClient())
            {
                try
                {
                    var jsonContent = new StringContent(JsonConvert.SerializeObject(margem), Encoding.UTF8, "application/json");
                    var response = await _client.PostAsync(CaminhoVendaMargem, jsonContent).ConfigureAwait(false);
                    var venda = new VendaModel();
                    if (response.IsSuccessStatusCode)
                    {
                        if (!response.StatusCode.Equals(HttpStatusCode.NoContent))
                        {
                            venda = JsonConvert.DeserializeObject<VendaModel>(await response.Content.ReadAsStringAsync());
                        }
                    }

                    return (response, venda);
                }
                catch (Exception)
                {
                    Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
                    // Unlike the other API methods, a failure here surfaces as a plain Exception,
                    // so callers catching HttpRequestException will not catch it.
                    throw new Exception();
                }
            }
        }
    }
}
