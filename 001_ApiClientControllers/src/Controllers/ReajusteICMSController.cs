/*
 * Typed client for ReajusteICMSDTO records; it adds no calls to those inherited from
 * ControllerBase.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class ReajusteICMSController : ControllerBase<ReajusteICMSDTO>
    {
        public ReajusteICMSController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
