/*
 * Adds lookup of report layouts by entity kind to the generic client. The EntidadeRelatorio list
 * is sent as the JSON body of a POST to entidades rather than in the URL, so several kinds go in
 * one request.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class RelatorioController : ControllerBase<RelatorioDTO>
    {
        public RelatorioController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Report layouts registered for these entities.</summary>
        public Task<Result<List<RelatorioDTO>>> GetByEntidades(List<EntidadeRelatorio> entidades, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<RelatorioDTO>>("entidades", entidades, path, method, lineNumber);
    }
}
