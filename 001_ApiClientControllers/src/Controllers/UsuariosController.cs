/*
 * Client for users, their company links and their interface preferences, added to the generic
 * ControllerBase calls. Every write is a POST with its info as the JSON body and a bool result.
 * That includes DeleteEmpresa, which removes through removerempresa rather than with DELETE, and
 * the pin, theme and shortcut preferences, which each have their own route. The two reads are GETs
 * on empresasusuario/{idUsuario} and perfil/{idUsuario}?idEmpresa={idEmpresa}. A null Guid? is
 * interpolated as nothing, so GetPerfil(null, null) asks for perfil/?idEmpresa=.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class UsuariosController : ControllerBase<UsuarioDTO>
    {
        /// <summary>
        /// ControllerFactory picks the first non-abstract, non-generic subclass of
        /// ControllerBase&lt;UsuarioDTO&gt; in the assembly and creates it through Activator with
        /// ApiHandler's client and logger. This constructor's two parameters must therefore stay as
        /// they are for that lookup to keep working.
        /// </summary>
        public UsuariosController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Removes the user from the company.</summary>
        public Task<Result<bool>> DeleteEmpresa(UsuarioEmpresaInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("removerempresa", info, path, method, lineNumber);

        /// <summary>Updates the user's own data.</summary>
        public Task<Result<bool>> EditUser(EditUserInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("editar", info, path, method, lineNumber);

        /// <summary>Sets the user's profile and role in a company.</summary>
        public Task<Result<bool>> EditUserEmpresa(EditUserEmpresaInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("empresa", info, path, method, lineNumber);

        /// <summary>The user's company links with their profiles.</summary>
        public Task<Result<List<EmpresaUsuarioDTO>>> GetEmpresasUsuario(Guid idUsuario, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<EmpresaUsuarioDTO>>($"empresasusuario/{idUsuario}", path, method, lineNumber);

        /// <summary>The user's profile in this company.</summary>
        public Task<Result<PerfilUsuarioDTO>> GetPerfil(Guid? idUsuario, Guid? idEmpresa, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<PerfilUsuarioDTO>($"perfil/{idUsuario}?idEmpresa={idEmpresa}", path, method, lineNumber);

        /// <summary>Stores the menu-pinned preference.</summary>
        public Task<Result<bool>> Pin(PinInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("pin", info, path, method, lineNumber);

        /// <summary>Invites a user into the current company.</summary>
        public Task<Result<bool>> SaveNewUser(NewUserInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("novo", info, path, method, lineNumber);

        /// <summary>Adds or removes a menu shortcut.</summary>
        public Task<Result<bool>> SaveShortcut(ShortcutInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("shortcut", info, path, method, lineNumber);

        /// <summary>Stores the theme preference.</summary>
        public Task<Result<bool>> Theme(ThemeInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("theme", info, path, method, lineNumber);
    }
}
