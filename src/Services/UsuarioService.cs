/*
 * Returns the access token of the first stored user, or an empty string when no user is stored.
 */
using DRAREZA.Model;
using System.Linq;


namespace DRAREZA.Services
{
    public class UsuarioService : ServiceBase<UsuarioModel>
    {
        public string GetUserToken() => GetAll()?.ToList()?.FirstOrDefault()?.AccessToken ?? string.Empty;
    }
}
