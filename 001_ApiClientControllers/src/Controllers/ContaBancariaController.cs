/*
 * Adds no members: the inherited CRUD calls use the route prefix "contabancaria/", taken from the
 * class name.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class ContaBancariaController : ControllerBase<ContaBancariaDTO>
    {
        public ContaBancariaController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
