/*
 * Typed client for NaturezaServicoDTO records; it adds no calls to those inherited from
 * ControllerBase.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class NaturezaServicoController : ControllerBase<NaturezaServicoDTO>
    {
        public NaturezaServicoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
