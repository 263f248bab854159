/*
 * Renders reports on the server from RelatorioInfo bodies and returns the bytes as a MemoryStream.
 * The entity type here is RelatorioInfo itself, not a DTO. A single info posts to print, with the
 * preview flag interpolated as True or False, so the default call asks for print?preview=False.
 * Passing a List selects the other overload, which posts every info to printzip.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ReportController : ControllerBase<RelatorioInfo>
    {
        public ReportController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Renders the report.</summary>
        public Task<Result<MemoryStream>> Print(RelatorioInfo info, bool preview = false, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<MemoryStream>($"print?preview={preview}", info, path, method, lineNumber);

        /// <summary>Renders these reports into one zip.</summary>
        public Task<Result<MemoryStream>> Print(List<RelatorioInfo> infos, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<MemoryStream>("printzip", infos, path, method, lineNumber);
    }
}
