/*
 * Requests for bills on top of ControllerBase<TituloDTO>: the bill that owns an installment, and a
 * search that returns installment rows with their settled and open totals, both sent through the
 * base's logged GetAsync and PostAsync.
 */
using ApiClient.Common;
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>
    /// Called on a TituloController with a SearchTituloInfo, C# picks the non-generic Search over
    /// the base's Search&lt;TInfo&gt;, so the request goes to titulo/itens, not titulo/search.
    /// </summary>
    public class TituloController : ControllerBase<TituloDTO>
    {
        /// <summary>
        /// ControllerFactory builds this by reflection with (client, logger), so keep this
        /// signature; the base takes the route prefix titulo/ from the class name.
        /// </summary>
        public TituloController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The bill that owns this installment.</summary>
        public Task<Result<TituloDTO>> GetByItemTitulo(Guid idItemTitulo, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<TituloDTO>($"itemtitulo/{idItemTitulo}", path, method, lineNumber);

        /// <summary>Installment rows of the bills matching the filter, with the settled and open totals.</summary>
        public Task<Result<SearchedTituloInfo>> Search(SearchTituloInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<SearchedTituloInfo>("itens", info, path, method, lineNumber);
    }
}
