/*
 * Reads bank reconciliations in two steps. GetByMonth POSTs a month filter and returns the days
 * that have a saved reconciliation. Search POSTs a ConciliacaoBancariaDatasInfo with some days and
 * the account id, and returns the reconciliations as SearchedInfo. The list from the first call
 * can fill the Dates of the second.
 */
using ApiClient.Common;
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ConciliacaoBancariaController : ControllerBase<ConciliacaoBancariaDTO>
    {
        public ConciliacaoBancariaController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Days of the month that have a saved reconciliation of the account.</summary>
        public Task<Result<List<DateTime>>> GetByMonth(SearchConciliacaoBancariaInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<DateTime>>("mes", info, path, method, lineNumber);

        /// <summary>Reconciliations of the account on these days.</summary>
        public Task<Result<SearchedInfo<ConciliacaoBancariaDTO>>> Search(ConciliacaoBancariaDatasInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<SearchedInfo<ConciliacaoBancariaDTO>>("datas", info, path, method, lineNumber);
    }
}
