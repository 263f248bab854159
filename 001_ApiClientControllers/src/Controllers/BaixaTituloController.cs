/*
 * Reaches the settlement routes on top of ControllerBase<BaixaTituloDTO>. A settlement item is
 * cancelled by a POST with no body to cancelar/{id}, and the items of a bill are listed by a GET
 * to itens/{idTitulo}. Both calls pass the caller's file, member and line to the base helpers and
 * return a Result.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class BaixaTituloController : ControllerBase<BaixaTituloDTO>
    {
        public BaixaTituloController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Cancels this settlement item (ItemBaixaTituloDTO id).</summary>
        public Task<Result<bool>> Cancelar(Guid idItemBaixaTitulo, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>($"cancelar/{idItemBaixaTitulo}", null, path, method, lineNumber);

        /// <summary>Settlement items of the installments of this bill.</summary>
        public Task<Result<List<ItemBaixaTituloDTO>>> GetItensBaixaTituloByTitulo(Guid idTitulo, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<ItemBaixaTituloDTO>>($"itens/{idTitulo}", path, method, lineNumber);
    }
}
