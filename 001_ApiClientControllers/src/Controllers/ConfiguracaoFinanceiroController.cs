/*
 * Adds a read of the financial settings with a GET to empresa and no parameters. No company id
 * goes into the route, so which company is read depends on the shared client's state, which
 * ApiHandler.SetEmpresa sets.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ConfiguracaoFinanceiroController : ControllerBase<ConfiguracaoFinanceiroDTO>
    {
        public ConfiguracaoFinanceiroController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The financial settings of the current company.</summary>
        public Task<Result<ConfiguracaoFinanceiroDTO>> GetByEmpresa([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<ConfiguracaoFinanceiroDTO>("empresa", path, method, lineNumber);
    }
}
