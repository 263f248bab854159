/*
 * Typed client for TipoLancamentoFinanceiroDTO records; it adds no calls to those inherited from
 * ControllerBase.
 */
using Dominio.DTO;
using Microsoft.Extensions.Logging;

namespace ApiClient.Controllers
{
    public class TipoLancamentoFinanceiroController : ControllerBase<TipoLancamentoFinanceiroDTO>
    {
        public TipoLancamentoFinanceiroController(SingleHttpClient client, ILogger logger) : base(client, logger) { }
    }
}
