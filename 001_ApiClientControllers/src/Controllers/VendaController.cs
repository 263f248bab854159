/*
 * Adds reading a sale's payments to the generic client. The sale is identified by the VendaInfo
 * sent as the JSON body of a POST to pagamentos, not by the path.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class VendaController : ControllerBase<VendaDTO>
    {
        public VendaController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Payments of this sale.</summary>
        public Task<Result<List<ItemPagamentoVendaDTO>>> GetPagamentos(VendaInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<ItemPagamentoVendaDTO>>("pagamentos", info, path, method, lineNumber);
    }
}
