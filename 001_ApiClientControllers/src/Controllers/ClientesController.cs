/*
 * Extends ControllerPessoaBase<ClienteDTO>, the same base the administradora controller uses, with
 * three client calls. Emails POSTs a SearchClienteInfo filter and returns the matching addresses.
 * The default consumer and the group names are GETs without parameters to padrao and grupos. Every
 * call passes the caller's file, member and line to the base helpers and returns a Result.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ClientesController : ControllerPessoaBase<ClienteDTO>
    {
        public ClientesController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>E-mail addresses of the clients matching the filter.</summary>
        public Task<Result<List<PessoaEmailDTO>>> Emails(SearchClienteInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<PessoaEmailDTO>>("emails", info, path, method, lineNumber);

        /// <summary>The default walk-in consumer.</summary>
        public Task<Result<ClienteDTO>> GetConsumidorPadrao([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<ClienteDTO>("padrao", path, method, lineNumber);

        /// <summary>Distinct client group names.</summary>
        public Task<Result<List<string>>> GetGrupos([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<string>>("grupos", path, method, lineNumber);
    }
}
