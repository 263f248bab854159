/*
 * Adds two NF-e settings calls to ControllerBase<ConfiguracaoNfeDTO>. A GET to empresa reads the
 * current company's settings with no id in the route. A POST to autorizados sends the whole list
 * of PessoaDTO allowed to download the XML and gets back the server's bool.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ConfiguracaoNfeController : ControllerBase<ConfiguracaoNfeDTO>
    {
        public ConfiguracaoNfeController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The NF-e settings of the current company.</summary>
        public Task<Result<ConfiguracaoNfeDTO>> GetByEmpresa([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<ConfiguracaoNfeDTO>("empresa", path, method, lineNumber);

        /// <summary>The people authorized to download the company's NF-e XML.</summary>
        public Task<Result<bool>> SaveAutorizados(List<PessoaDTO> autorizados, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("autorizados", autorizados, path, method, lineNumber);
    }
}
