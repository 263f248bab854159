/*
 * Client for products, their supplier-code links, unit conversion factors and tax-profile search,
 * added to the generic ControllerBase calls. Supplier links use three routes. A POST to fornecedor
 * creates a link, a DELETE to fornecedor/{id} removes one, and a POST to fornecedorbusca finds
 * one. The lookup is therefore a POST, so its FornecedorProdutoInfo travels as the JSON body, and
 * swapping the fornecedor and fornecedorbusca routes would create a link instead of searching.
 * GetByCodigo writes the long in plain digits, so 1050 asks for codigo/1050.
 * SearchForConfiguracaoFiscal posts its SearchProdutoInfo and gets back a paged SearchedInfo.
 */
using ApiClient.Common;
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ProdutosController : ControllerBase<ProdutoDTO>
    {
        /// <summary>
        /// ControllerFactory looks for the first non-abstract, non-generic subclass of
        /// ControllerBase&lt;ProdutoDTO&gt; and builds it through Activator with ApiHandler's
        /// client and logger. This constructor's two parameters must therefore stay as they are.
        /// </summary>
        public ProdutosController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Links a supplier's product code to a product.</summary>
        public Task<Result<FornecedorProdutoDTO>> AddFornecedorProduto(FornecedorProdutoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<FornecedorProdutoDTO>("fornecedor", info, path, method, lineNumber);

        /// <summary>Deletes a supplier-code link.</summary>
        public Task<Result<bool>> DeleteFornecedorProduto(Guid idFornecedorProduto, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"fornecedor/{idFornecedorProduto}", path, method, lineNumber);

        /// <summary>The product with this Codigo.</summary>
        public Task<Result<ProdutoDTO>> GetByCodigo(long codigo, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<ProdutoDTO>($"codigo/{codigo}", path, method, lineNumber);

        /// <summary>The supplier-code link of this supplier's product code.</summary>
        public Task<Result<FornecedorProdutoDTO>> GetFornecedorProduto(FornecedorProdutoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<FornecedorProdutoDTO>("fornecedorbusca", info, path, method, lineNumber);

        /// <summary>Distinct product group names.</summary>
        public Task<Result<List<string>>> GetGrupos([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<string>>("grupos", path, method, lineNumber);

        /// <summary>Stores a unit conversion factor.</summary>
        public Task<Result<bool>> SaveFatorConversao(FatorConversaoDTO fator, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("fatorconversao", fator, path, method, lineNumber);

        /// <summary>Paged products for the tax-profile screen.</summary>
        public Task<Result<SearchedInfo<ProdutoDTO>>> SearchForConfiguracaoFiscal(SearchProdutoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<SearchedInfo<ProdutoDTO>>("searchconfiguracaofiscal", info, path, method, lineNumber);
    }
}
