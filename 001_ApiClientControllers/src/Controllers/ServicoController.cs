/*
 * Client for service orders and their NFS-e, added to the generic ControllerBase calls. Changes
 * are POSTs with a bool result. Cancelar sends cancelar/{id} with no body, while consultarps,
 * nfse, xml and movimento carry their info or DTO as the JSON body. Reads are GETs. The lotes
 * route lists RPS batches, and maisvendidos/{n} puts the count in the path, so MaisVendidos(10)
 * asks for maisvendidos/10. SearchNfse posts to searchnfse and receives a paged SearchedInfo.
 */
using ApiClient.Common;
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ServicoController : ControllerBase<ServicoDTO>
    {
        /// <summary>
        /// SearchNfse takes the ISearchInfo interface. SingleHttpClient writes a body by its
        /// run-time type, so the filters of the concrete search info reach the server, not just the
        /// interface's members.
        /// </summary>
        public ServicoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Cancels this service order.</summary>
        public Task<Result<bool>> Cancelar(Guid idServico, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>($"cancelar/{idServico}", null, path, method, lineNumber);

        /// <summary>RPS batches still being processed.</summary>
        public Task<Result<List<RetornoEnvioLoteRpsDTO>>> GetLotesProcessamento([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<RetornoEnvioLoteRpsDTO>>("lotes", path, method, lineNumber);

        /// <summary>The n best-selling service products.</summary>
        public Task<Result<List<ProdutoDTO>>> MaisVendidos(int quantidade, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<ProdutoDTO>>($"maisvendidos/{quantidade}", path, method, lineNumber);

        /// <summary>Stores the result of an RPS batch query.</summary>
        public Task<Result<bool>> SaveConsultaRps(ConsultaRpsInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("consultarps", info, path, method, lineNumber);

        /// <summary>Stores the NFS-e data of a service.</summary>
        public Task<Result<bool>> SaveNfse(NfseDTO nfse, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("nfse", nfse, path, method, lineNumber);

        /// <summary>Stores the NFS-e XML.</summary>
        public Task<Result<bool>> SaveXmlNfse(XmlNfseDTO xml, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("xml", xml, path, method, lineNumber);

        /// <summary>Services for the NFS-e screen.</summary>
        public Task<Result<SearchedInfo<ServicoDTO>>> SearchNfse(ISearchInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<SearchedInfo<ServicoDTO>>("searchnfse", info, path, method, lineNumber);

        /// <summary>Links an existing movement to the service order.</summary>
        public Task<Result<bool>> VincularMovimento(VincularMovimentoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("movimento", info, path, method, lineNumber);
    }
}
