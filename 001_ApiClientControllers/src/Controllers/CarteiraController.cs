/*
 * Gives CarteiraDTO calls of the API with only what ControllerBase provides.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class CarteiraController : ControllerBase<CarteiraDTO>
    {
        public CarteiraController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
