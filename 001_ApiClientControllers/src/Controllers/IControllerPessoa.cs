/*
 * Extends IController<T> with lookups by document and by person id, plus the cities of addresses;
 * ControllerPessoaBase implements them.
 */
using Dominio.Results;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>The person lookups shared by clients, suppliers, employees, partners, companies and card administrators.</summary>
    public interface IControllerPessoa<T> : IController<T> where T : class
    {
        Task<Result<T>> GetByDoc(string cpfCnpj, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0);

        Task<Result<Dictionary<string, List<string>>>> GetCidades([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0);

        /// <summary>
        /// X is not tied to T, so the caller picks the type the reply is read as.
        /// </summary>
        Task<Result<X>> GetByPessoa<X>(Guid idPessoa, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0);
    }
}
