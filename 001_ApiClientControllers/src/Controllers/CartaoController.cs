/*
 * Adds the removal of one card item to ControllerBase<CartaoDTO>: a DELETE to item/{idItemCartao},
 * whose Value is the server's bool answer.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class CartaoController : ControllerBase<CartaoDTO>
    {
        public CartaoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Deletes this item of a card.</summary>
        public Task<Result<bool>> RemoveItem(Guid idItemCartao, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"item/{idItemCartao}", path, method, lineNumber);
    }
}
