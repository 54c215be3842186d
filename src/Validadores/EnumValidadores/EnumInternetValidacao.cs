/*
 * Connectivity error messages. InternetValidacao shows each one as an error toast through
 * EnumDescription.
 */
using System.ComponentModel;

namespace DRAREZA.Validadores.EnumValidadores
{
    public enum EnumInternetValidacao
    {
        [Description("Sem conexão com a Internet!")]
        MENSAGEM_SEM_INTERNET,

        [Description("Serviço indisponível no momento! Tente novamente mais tarde.")]
        MENSAGEM_SERVICO_INDISPONIVEL
    }
}
