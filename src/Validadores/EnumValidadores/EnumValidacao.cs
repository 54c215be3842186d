/*
 * Shared titles, messages and button labels, each read through EnumDescription. The API clients
 * show MENSAGEM_ERRO on any failed call, and the exit action sheet offers TITULO_SAIR.
 */
using System.ComponentModel;

namespace DRAREZA.Validadores.EnumValidadores
{
    public enum EnumValidacao
    {
        [Description("Bem-Sucedido!")]
        TITULO_SUCESSO,

        [Description("Oops!")]
        TITULO_ERRO,

        [Description("Sair")]
        TITULO_SAIR,

        [Description("Deseja sair da aplicação?")]
        MENSAGEM_SAIR,

        [Description("Ocorreu um erro inesperado!")]
        MENSAGEM_ERRO,

        [Description("OK")]
        BOTAO_OK,

        [Description("Sim")]
        BOTAO_SIM,

        [Description("Não")]
        BOTAO_NAO
    }
}
