/*
 * Reads stock figures and moves stock for stock items, all under the prefix "itemestoque/" taken
 * from the class name. Calls about one item put its id in the path and use GET, as in
 * "itemestoque/precocusto/{id}", and get a bare decimal or list back. Calls over many ids post the
 * id list as the body instead, so the URL does not grow with the list. Movements are read page by
 * page through GetMovimentosItem, which returns a SearchedInfo like the inherited Search, and are
 * written in bulk through SaveMovimentosEstoque.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>
    /// Some routes hold ids of other kinds than a stock item. CancelarMovimentoEstoque sends a
    /// DELETE to "itemestoque/movimento/{id}" with a movement id, and GetByProduto reads
    /// "produto/{id}" with a product id. MaisVendidos puts a count in the path, so a quantidade of
    /// 10 reads "itemestoque/maisvendidos/10".
    /// </summary>
    public class ItemEstoqueController : ControllerBase<ItemEstoqueDTO>
    {
        /// <summary>
        /// CalculoPrecoCustoVenda and GetByProdutos use POST so that their id lists travel as
        /// bodies, to "precocustovenda" and "produtos". Their single-id counterparts,
        /// CalcularPrecoCusto and GetByProduto, use GET.
        /// </summary>
        public ItemEstoqueController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Suggested maximum stock of the item.</summary>
        public Task<Result<decimal>> CalcularEstoqueMaximo(Guid idItemEstoque, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<decimal>($"estoquemaximo/{idItemEstoque}", path, method, lineNumber);

        /// <summary>Suggested minimum stock of the item.</summary>
        public Task<Result<decimal>> CalcularEstoqueMinimo(Guid idItemEstoque, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<decimal>($"estoqueminimo/{idItemEstoque}", path, method, lineNumber);

        /// <summary>Estimated cost price of the item.</summary>
        public Task<Result<decimal>> CalcularPrecoCusto(Guid idItemEstoque, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<decimal>($"precocusto/{idItemEstoque}", path, method, lineNumber);

        /// <summary>Cost and sale price proposals for these items.</summary>
        public Task<Result<List<CalculoPrecoCustoVendaDTO>>> CalculoPrecoCustoVenda(List<Guid> idsItemEstoque, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<CalculoPrecoCustoVendaDTO>>("precocustovenda", idsItemEstoque, path, method, lineNumber);

        /// <summary>Cancels this stock movement.</summary>
        public Task<Result<bool>> CancelarMovimentoEstoque(Guid idMovimentoEstoque, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"movimento/{idMovimentoEstoque}", path, method, lineNumber);

        /// <summary>Stock items (one per warehouse) of this product.</summary>
        public Task<Result<List<ItemEstoqueDTO>>> GetByProduto(Guid idProduto, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<ItemEstoqueDTO>>($"produto/{idProduto}", path, method, lineNumber);

        /// <summary>Stock items of these products.</summary>
        public Task<Result<List<ItemEstoqueDTO>>> GetByProdutos(List<Guid> idsProduto, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<ItemEstoqueDTO>>("produtos", idsProduto, path, method, lineNumber);

        /// <summary>Paged stock movements of one item.</summary>
        public Task<Result<SearchedInfo<MovimentoEstoqueDTO>>> GetMovimentosItem(SearchMovimentoEstoqueInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<SearchedInfo<MovimentoEstoqueDTO>>("movimentos", info, path, method, lineNumber);

        /// <summary>The n best-selling stock items.</summary>
        public Task<Result<List<ItemEstoqueDTO>>> MaisVendidos(int quantidade, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<ItemEstoqueDTO>>($"maisvendidos/{quantidade}", path, method, lineNumber);

        /// <summary>Posts these stock adjustments.</summary>
        public Task<Result<bool>> SaveMovimentosEstoque(List<MovimentoEstoqueDTO> movimentos, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("salvarmovimentos", movimentos, path, method, lineNumber);
    }
}
