using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>Base of the controllers of people (clients, suppliers, employees, partners, companies, administrators).</summary>
    public class ControllerPessoaBase<T> : ControllerBase<T>, IControllerPessoa<T> where T : class
    {
        public ControllerPessoaBase(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The entity with this CPF/CNPJ; a null Value when there is none.</summary>
        public Task<Result<T>> GetByDoc(string cpfCnpj, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<T>($"doc/{Uri.EscapeDataString(cpfCnpj ?? "")}", path, method, lineNumber);

        /// <summary>UF -> cities of the addresses of this kind of person.</summary>
        public Task<Result<Dictionary<string, List<string>>>> GetCidades([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<Dictionary<string, List<string>>>("cidades", path, method, lineNumber);

        /// <summary>The entity whose person has this id.</summary>
        public Task<Result<X>> GetByPessoa<X>(Guid idPessoa, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<X>($"pessoa/{idPessoa}", path, method, lineNumber);
    }
}
