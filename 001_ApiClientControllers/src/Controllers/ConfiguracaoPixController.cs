/*
 * Reads the current company's Pix settings over HTTP: GetByEmpresa sends a GET to
 * "configuracaopix/empresa", the prefix coming from the class name, and logs the caller's file,
 * line and method.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ConfiguracaoPixController : ControllerBase<ConfiguracaoPixDTO>
    {
        public ConfiguracaoPixController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The Pix settings of the current company.</summary>
        public Task<Result<ConfiguracaoPixDTO>> GetByEmpresa([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<ConfiguracaoPixDTO>("empresa", path, method, lineNumber);
    }
}
