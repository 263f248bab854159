/*
 * Sends and reads queued e-mail messages under the route prefix "email/". The two Batch overloads
 * are picked at compile time by argument type: a list posts to "email/lote", and a BatchEmailInfo
 * posts to "email/loteentidades". GetEmails and ClearEmails share "email/usuario/{idUsuario}" and
 * differ only by verb, GET versus DELETE.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>
    /// GetEmails puts lastSeen in the query string. A null marker formats as empty, giving
    /// "usuario/{id}?lastSeen=", and the logged route includes that query.
    /// </summary>
    public class EmailController : ControllerBase<EmailMessageDTO>
    {
        public EmailController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Queues these messages.</summary>
        public Task<Result<bool>> Batch(List<EmailMessageDTO> emails, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("lote", emails, path, method, lineNumber);

        /// <summary>Queues the message once per entity id.</summary>
        public Task<Result<bool>> Batch(BatchEmailInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("loteentidades", info, path, method, lineNumber);

        /// <summary>Clears this user's e-mail list.</summary>
        public Task<Result<bool>> ClearEmails(Guid idUsuario, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"usuario/{idUsuario}", path, method, lineNumber);

        /// <summary>E-mails of this user after the lastSeen marker (their Codigo).</summary>
        public Task<Result<List<EmailMessageDTO>>> GetEmails(Guid idUsuario, long? lastSeen, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<EmailMessageDTO>>($"usuario/{idUsuario}?lastSeen={lastSeen}", path, method, lineNumber);
    }
}
