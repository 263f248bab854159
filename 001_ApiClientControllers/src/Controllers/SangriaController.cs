/*
 * Adds listing of one cash session's withdrawals to the generic client, as a GET on
 * caixa/{idCaixa} with the Guid in hyphenated 36-character form.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class SangriaController : ControllerBase<SangriaDTO>
    {
        public SangriaController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Cash withdrawals of this session.</summary>
        public Task<Result<List<SangriaDTO>>> GetByCaixa(Guid idCaixa, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<SangriaDTO>>($"caixa/{idCaixa}", path, method, lineNumber);
    }
}
