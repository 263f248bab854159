/*
 * Adds employee queries to the person lookups, all under the prefix "funcionarios/". Emails is a
 * POST to "funcionarios/emails" because its SearchFuncionarioInfo filter travels in the body, and
 * it returns e-mail entries rather than whole employees. GetCargos and GetDepartamentos are
 * parameterless GETs to "cargos" and "departamentos" that return plain string lists.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class FuncionariosController : ControllerPessoaBase<FuncionarioDTO>
    {
        public FuncionariosController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>E-mail addresses of the employees matching the filter.</summary>
        public Task<Result<List<PessoaEmailDTO>>> Emails(SearchFuncionarioInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<PessoaEmailDTO>>("emails", info, path, method, lineNumber);

        /// <summary>Distinct job titles.</summary>
        public Task<Result<List<string>>> GetCargos([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<string>>("cargos", path, method, lineNumber);

        /// <summary>Distinct department names.</summary>
        public Task<Result<List<string>>> GetDepartamentos([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<string>>("departamentos", path, method, lineNumber);
    }
}
