/*
 * Typed client for points of sale (PDVs) and their device binding, added to the generic
 * ControllerBase calls. Reads use GET. The available and nonavailable routes split the PDVs by
 * whether a device holds them, identifier/{id} finds one by an escaped device string, and
 * caixa/{idPdv} returns its open cash session. RemoveIdentifier sends DELETE to
 * identifier/{idPdv}, which is the same prefix but keyed by the PDV's Guid in its 36-character
 * hyphenated form. Every method also forwards the caller's file, member and line, which the
 * compiler fills in.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class PdvController : ControllerBase<PdvDTO>
    {
        /// <summary>
        /// ControllerFactory creates ControllerBase subclasses through Activator with ApiHandler's
        /// client and logger, so this two-parameter constructor must keep its shape.
        /// </summary>
        public PdvController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>PDVs not bound to any device.</summary>
        public Task<Result<List<PdvDTO>>> GetAvailable([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<PdvDTO>>("available", path, method, lineNumber);

        /// <summary>The PDV bound to this device id.</summary>
        public Task<Result<PdvDTO>> GetByIdentifier(string identifier, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<PdvDTO>($"identifier/{Uri.EscapeDataString(identifier ?? "")}", path, method, lineNumber);

        /// <summary>The open cash session of this PDV.</summary>
        public Task<Result<CaixaDTO>> GetCaixa(Guid idPdv, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<CaixaDTO>($"caixa/{idPdv}", path, method, lineNumber);

        /// <summary>PDVs already bound to a device.</summary>
        public Task<Result<List<PdvDTO>>> GetNonAvailable([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<PdvDTO>>("nonavailable", path, method, lineNumber);

        /// <summary>Unbinds the PDV from its device.</summary>
        public Task<Result<bool>> RemoveIdentifier(Guid idPdv, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"identifier/{idPdv}", path, method, lineNumber);
    }
}
