/*
 * Manages which payment types belong to a payment form, under the prefix "formapagamento/".
 * Reading and writing share the "tipospagamento" segment. The GET adds the form's id, as in
 * "formapagamento/tipospagamento/{id}", while the POST sends the whole
 * FormaPagamentoTipoPagamentoInfo as the body to "formapagamento/tipospagamento".
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class FormaPagamentoController : ControllerBase<FormaPagamentoDTO>
    {
        public FormaPagamentoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Payment types linked to this payment form.</summary>
        public Task<Result<List<TipoPagamentoDTO>>> GetTiposPagamento(Guid idFormaPagamento, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<TipoPagamentoDTO>>($"tipospagamento/{idFormaPagamento}", path, method, lineNumber);

        /// <summary>Replaces the payment types linked to the payment form.</summary>
        public Task<Result<bool>> LinkTipoPagamento(FormaPagamentoTipoPagamentoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("tipospagamento", info, path, method, lineNumber);
    }
}
