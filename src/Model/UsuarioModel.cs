/*
 * User credentials and access token. ApiUsuario.Login builds this model, and UsuarioService keeps
 * it as a SQLite row.
 */
namespace DRAREZA.Model
{
    public class UsuarioModel
    {
        #region Propriedades

        public string Login { get; set; }
        public string Senha { get; set; }
        public string TokenType { get; set; }
        public string AccessToken { get; set; }
        #endregion
    }
}
