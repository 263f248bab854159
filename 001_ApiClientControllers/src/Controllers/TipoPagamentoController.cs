/*
 * Adds the full payment-type listing to the generic client. Its GetFullTipoPagamentoInfo criteria
 * are sent as the JSON body of a POST to full rather than in the URL, and the answer is a list of
 * TipoPagamentoDTO.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class TipoPagamentoController : ControllerBase<TipoPagamentoDTO>
    {
        public TipoPagamentoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Payment types with their payment forms.</summary>
        public Task<Result<List<TipoPagamentoDTO>>> GetFull(GetFullTipoPagamentoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<TipoPagamentoDTO>>("full", info, path, method, lineNumber);
    }
}
