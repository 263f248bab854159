using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ConfiguracaoNfseController : ControllerBase<ConfiguracaoNfseDTO>
    {
        public ConfiguracaoNfseController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The NFS-e settings of the current company.</summary>
        public Task<Result<ConfiguracaoNfseDTO>> GetByEmpresa([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<ConfiguracaoNfseDTO>("empresa", path, method, lineNumber);

        /// <summary>Links or unlinks a municipal activity, or sets the default.</summary>
        public Task<Result<bool>> SaveAtividadeMunicipio(ConfiguracaoAtividadeMunicipioInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("atividademunicipio", info, path, method, lineNumber);

        /// <summary>Links or unlinks a CNAE, or sets the default.</summary>
        public Task<Result<bool>> SaveCnae(ConfiguracaoCnaeInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("cnae", info, path, method, lineNumber);

        /// <summary>Links or unlinks a client with its ISS withholding party.</summary>
        public Task<Result<bool>> SaveConfiguracaoClienteRetencao(ClienteRetencaoNfseInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("clienteretencao", info, path, method, lineNumber);
    }
}
