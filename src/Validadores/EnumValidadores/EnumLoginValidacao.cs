/*
 * Login prompts and results, read as text through EnumDescription: empty fields, wrong credentials
 * and user created.
 */
using System.ComponentModel;

namespace DRAREZA.Validadores.EnumValidadores
{
    public enum EnumLoginValidacao
    {
        [Description("Insira o Usuário e a Senha")]
        USUARIO_SENHA_VAZIO,

        [Description("Usuário e/ou Senha incorretos")]
        USUARIO_SENHA_INCORRETOS,

        [Description("Usuário criado com sucesso!")]
        USUARIO_CRIADO
    }
}
