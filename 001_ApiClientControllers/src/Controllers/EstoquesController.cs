/*
 * Adds one call to the warehouse CRUD: ZerarEstoque sends a POST with no body to
 * "estoques/zerar/{idEstoque}", the prefix coming from the class name.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class EstoquesController : ControllerBase<EstoqueDTO>
    {
        public EstoquesController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Sets every item of this warehouse to zero.</summary>
        public Task<Result<bool>> ZerarEstoque(Guid idEstoque, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>($"zerar/{idEstoque}", null, path, method, lineNumber);
    }
}
