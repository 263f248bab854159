/*
 * Manages corporate card statements and their items through the API, on top of
 * ControllerBase<CartaoCorporativoDTO>. Reads that need several values (statements by card and
 * year, matching installments, item suggestions, paged sub-cards) are POSTs with the filter object
 * as the body. Single lookups and removals by id are GETs or DELETEs with the id in the route. The
 * fatura and lancamento routes each serve two verbs: POST saves the object sent, and DELETE with
 * /{id} removes one. Each method passes the caller's file, member and line to the base helpers and
 * returns a Result.
 */
using ApiClient.Common;
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>
    /// DeleteLancamento takes the whole item but puts only its Id into the route, so a caller that
    /// holds just an id has to wrap it in an ItemFaturaCartaoCorporativoDTO first.
    /// </summary>
    public class CartaoCorporativoController : ControllerBase<CartaoCorporativoDTO>
    {
        /// <summary>
        /// SearchItens answers with SearchedInfo, the same paged wrapper that SearchedTituloInfo
        /// extends, so its paging members come from Dominio and not from this controller.
        /// </summary>
        public CartaoCorporativoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Deletes this statement.</summary>
        public Task<Result<bool>> DeleteFatura(Guid idFatura, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"fatura/{idFatura}", path, method, lineNumber);

        /// <summary>Deletes this statement item.</summary>
        public Task<Result<bool>> DeleteLancamento(ItemFaturaCartaoCorporativoDTO lancamento, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"lancamento/{lancamento.Id}", path, method, lineNumber);

        /// <summary>Statements of a card in a year.</summary>
        public Task<Result<List<FaturaCartaoCorporativoDTO>>> GetFaturas(FaturasCartaoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<FaturaCartaoCorporativoDTO>>("faturas", info, path, method, lineNumber);

        /// <summary>Bill installments that may match a statement item.</summary>
        public Task<Result<List<ItemTituloDTO>>> GetItemSugestaoLancamento(SugestaoLancamentoCartaoCorporativoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<ItemTituloDTO>>("sugestaoitem", info, path, method, lineNumber);

        /// <summary>Items of this statement.</summary>
        public Task<Result<List<ItemFaturaCartaoCorporativoDTO>>> GetLancamentos(Guid idFatura, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<ItemFaturaCartaoCorporativoDTO>>($"lancamentos/{idFatura}", path, method, lineNumber);

        /// <summary>Statement items built from imported purchases.</summary>
        public Task<Result<List<ItemFaturaCartaoCorporativoDTO>>> GetSugestaoLancamentos(List<LancamentoCartaoCorporativoInfo> lancamentos, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<ItemFaturaCartaoCorporativoDTO>>("sugestaolancamentos", lancamentos, path, method, lineNumber);

        /// <summary>Creates or updates a statement.</summary>
        public Task<Result<FaturaCartaoCorporativoDTO>> SaveFatura(FaturaCartaoCorporativoDTO fatura, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<FaturaCartaoCorporativoDTO>("fatura", fatura, path, method, lineNumber);

        /// <summary>Creates or updates a statement item.</summary>
        public Task<Result<ItemFaturaCartaoCorporativoDTO>> SaveLancamento(ItemFaturaCartaoCorporativoDTO lancamento, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<ItemFaturaCartaoCorporativoDTO>("lancamento", lancamento, path, method, lineNumber);

        /// <summary>Paged card items (sub-cards) matching the description.</summary>
        public Task<Result<SearchedInfo<ItemCartaoCorporativoDTO>>> SearchItens(SearchCartaoCorporativoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<SearchedInfo<ItemCartaoCorporativoDTO>>("itens", info, path, method, lineNumber);
    }
}
