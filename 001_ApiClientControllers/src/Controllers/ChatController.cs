/*
 * Lists chat contacts with a GET to contacts. The controller is typed on UsuarioDTO, so the
 * members it inherits from ControllerBase also work on users.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ChatController : ControllerBase<UsuarioDTO>
    {
        public ChatController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Chat contacts.</summary>
        public Task<Result<List<UsuarioDTO>>> GetContacts([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<UsuarioDTO>>("contacts", path, method, lineNumber);
    }
}
