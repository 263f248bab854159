/*
 * Adds a lookup of a CEST by its code. A null codigo is sent as an empty segment, giving codigo/.
 * The code is escaped so that characters such as / or ? stay inside the route segment.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class CestController : ControllerBase<CestDTO>
    {
        public CestController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The CEST with this code; a null Value when there is none.</summary>
        public Task<Result<CestDTO>> GetByCodigo(string codigo, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<CestDTO>($"codigo/{Uri.EscapeDataString(codigo ?? "")}", path, method, lineNumber);
    }
}
