/*
 * Adds two calls to the financial-entry CRUD under the prefix "lancamentofinanceiro/". Cancelar
 * posts no body to "cancelar/{idLancamento}". VincularItemTitulo posts the whole entry to
 * "itemtitulo", whereas the inherited Save posts the same DTO type to the bare prefix, so the
 * route alone selects the settling behaviour.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class LancamentoFinanceiroController : ControllerBase<LancamentoFinanceiroDTO>
    {
        public LancamentoFinanceiroController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Cancels this entry.</summary>
        public Task<Result<bool>> Cancelar(Guid idLancamento, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>($"cancelar/{idLancamento}", null, path, method, lineNumber);

        /// <summary>Creates an entry settling the installment IdItemTitulo.</summary>
        public Task<Result<bool>> VincularItemTitulo(LancamentoFinanceiroDTO lancamento, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("itemtitulo", lancamento, path, method, lineNumber);
    }
}
