/*
 * Adds a lookup by supplier Codigo to the person lookups, under the prefix "fornecedores/". A
 * codigo of 42, for example, becomes a GET to "fornecedores/codigo/42", and the inherited GetByDoc
 * reads "fornecedores/doc/...".
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class FornecedoresController : ControllerPessoaBase<FornecedorDTO>
    {
        public FornecedoresController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The supplier with this Codigo; a null Value when there is none.</summary>
        public Task<Result<FornecedorDTO>> GetByCodigo(long codigo, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<FornecedorDTO>($"codigo/{codigo}", path, method, lineNumber);
    }
}
