/*
 * Adds lookup of an NCM by its code to the generic client. The code is escaped as a single path
 * segment, so "8471/30" goes as codigo/8471%2F30, and a null code goes as an empty segment.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class NcmController : ControllerBase<NcmDTO>
    {
        public NcmController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The NCM with this code; a null Value when there is none.</summary>
        public Task<Result<NcmDTO>> GetByCodigo(string codigo, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<NcmDTO>($"codigo/{Uri.EscapeDataString(codigo ?? "")}", path, method, lineNumber);
    }
}
