/*
 * Adds transfer cancellation and the loan view between two companies. Cancelar posts to
 * cancelar/{id} with no body and the Guid in hyphenated form. GetMutuo is a lookup done as a POST:
 * it sends its MutuoInfo as the JSON body to mutuo and receives one MutuoDTO.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class TransferenciaController : ControllerBase<TransferenciaDTO>
    {
        public TransferenciaController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Cancels this transfer.</summary>
        public Task<Result<bool>> Cancelar(Guid idTransferencia, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>($"cancelar/{idTransferencia}", null, path, method, lineNumber);

        /// <summary>Loan balance and transfers between two companies.</summary>
        public Task<Result<MutuoDTO>> GetMutuo(MutuoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<MutuoDTO>("mutuo", info, path, method, lineNumber);
    }
}
