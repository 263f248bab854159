/*
 * Fetches the template's chart list over HTTP and logs each call with its caller's location.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace ApiClient.Controllers
{
    public class TemplateDashboardController : ControllerBase<TemplateDashboardDTO>, IController<TemplateDashboardDTO>
    {
        public TemplateDashboardController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>
        /// Caller attributes fill these from the call site; they only feed the log entry.
        /// </summary>
        public async Task<Dominio.Results.Result<List<ChartDTO>>> GetCharts(
            [CallerFilePath] string path = "",
            [CallerMemberName] string method = "",
            [CallerLineNumber] int lineNumber = 0)
        {
            var charts = await _client.GetAsync<List<ChartDTO>>($"{_path}charts");
            // Logs only the first chart plus an ellipsis; a null or empty list leaves that part
            // blank.
            LogResult(charts, path, method, lineNumber, $"{charts.Value?.FirstOrDefault()} ...");
            return charts;
        }
    }
}
