/*
 * Typed client for TemplateEmailDTO records; it adds no calls to those inherited from
 * ControllerBase.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class TemplateEmailController : ControllerBase<TemplateEmailDTO>
    {
        public TemplateEmailController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
