/*
 * Typed client for NaturezaOperacaoDTO records; it adds no calls to those inherited from
 * ControllerBase.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class NaturezaOperacaoController : ControllerBase<NaturezaOperacaoDTO>
    {
        public NaturezaOperacaoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
