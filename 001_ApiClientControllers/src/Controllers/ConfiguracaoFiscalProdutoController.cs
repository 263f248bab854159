/*
 * Applies a tax profile to products in two ways. Both are POSTs of a ConfiguracaoFiscalProdutoInfo
 * that return the server's bool. AplicarConfiguracao targets the products the info lists, and
 * AplicarConfiguracaoTodos targets every product matching its filter. Both use the same info type,
 * so which fields count is decided by the route chosen, aplicar or aplicartodos.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ConfiguracaoFiscalProdutoController : ControllerBase<ConfiguracaoFiscalProdutoDTO>
    {
        public ConfiguracaoFiscalProdutoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Sets this tax profile (null = none) on these products.</summary>
        public Task<Result<bool>> AplicarConfiguracao(ConfiguracaoFiscalProdutoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("aplicar", info, path, method, lineNumber);

        /// <summary>Sets this tax profile on every product matching the filter.</summary>
        public Task<Result<bool>> AplicarConfiguracaoTodos(ConfiguracaoFiscalProdutoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("aplicartodos", info, path, method, lineNumber);
    }
}
