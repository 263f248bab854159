/*
 * Cancels and creates invoices beyond the inherited CRUD, under the prefix "fatura/". Cancelar
 * posts no body to "fatura/cancelar/{idFatura}", while CancelarFaturas posts the id list as the
 * body to "fatura/cancelar"; only the trailing id segment separates the two. SaveFaturas posts to
 * "fatura/faturas", apart from the single-entity Save, which posts to "fatura/".
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class FaturaController : ControllerBase<FaturaDTO>
    {
        public FaturaController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Cancels this invoice.</summary>
        public Task<Result<bool>> Cancelar(Guid idFatura, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>($"cancelar/{idFatura}", null, path, method, lineNumber);

        /// <summary>Cancels these invoices.</summary>
        public Task<Result<bool>> CancelarFaturas(List<Guid> idsFatura, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("cancelar", idsFatura, path, method, lineNumber);

        /// <summary>Creates the invoices of these contract links and months; the Value holds their ids.</summary>
        public Task<Result<List<Guid>>> SaveFaturas(List<FaturaInfo> faturas, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<Guid>>("faturas", faturas, path, method, lineNumber);
    }
}
