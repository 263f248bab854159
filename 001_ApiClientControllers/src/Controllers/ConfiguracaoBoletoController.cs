/*
 * Gives ConfiguracaoBoletoDTO calls of the API with only what ControllerBase provides, nothing of
 * its own.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class ConfiguracaoBoletoController : ControllerBase<ConfiguracaoBoletoDTO>
    {
        public ConfiguracaoBoletoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
