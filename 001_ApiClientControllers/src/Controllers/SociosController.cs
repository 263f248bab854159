/*
 * Client for SocioDTO records on the person-specific base class; it adds no calls of its own.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class SociosController : ControllerPessoaBase<SocioDTO>
    {
        public SociosController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
