/*
 * Typed client for PerfilUsuarioDTO records; it adds no calls to those inherited from
 * ControllerBase.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class PerfilUsuarioController : ControllerBase<PerfilUsuarioDTO>
    {
        public PerfilUsuarioController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
