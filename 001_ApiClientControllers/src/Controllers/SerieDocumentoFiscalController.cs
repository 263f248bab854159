/*
 * Adds reservation of a fiscal document number to the generic client. The request is a POST to
 * numero/{idSerie} with a null body, so the series id in the path is its only input, and the
 * number comes back as a string.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class SerieDocumentoFiscalController : ControllerBase<SerieDocumentoFiscalDTO>
    {
        public SerieDocumentoFiscalController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Reserves the next number of this series; the Value is that number.</summary>
        public Task<Result<string>> GerarMovimento(Guid idSerie, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<string>($"numero/{idSerie}", null, path, method, lineNumber);
    }
}
