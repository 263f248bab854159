/*
 * Typed client for NaturezaTituloDTO records; it adds no calls to those inherited from
 * ControllerBase.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class NaturezaTituloController : ControllerBase<NaturezaTituloDTO>
    {
        public NaturezaTituloController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
