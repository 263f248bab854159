/*
 * Gives AdministradoraDTO calls of the API with only what ControllerPessoaBase provides.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class AdministradoraController : ControllerPessoaBase<AdministradoraDTO>
    {
        public AdministradoraController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
