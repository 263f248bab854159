/*
 * Gives ConfiguracaoEmailDTO calls of the API with only what ControllerBase provides, nothing of
 * its own.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class ConfiguracaoEmailController : ControllerBase<ConfiguracaoEmailDTO>
    {
        public ConfiguracaoEmailController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
