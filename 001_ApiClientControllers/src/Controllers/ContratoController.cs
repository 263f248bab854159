/*
 * Reads and changes the links between contracts and clients, on top of the inherited contract
 * CRUD. Every route starts with "contrato/", taken from the class name, so adding links posts to
 * "contrato/clientes" and listing by contract reads "contrato/clientes/{idContrato}". Listing by
 * client uses the singular "contrato/cliente/{idCliente}", and that one letter is what tells the
 * server which kind of id it got.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>
    /// RemoveCliente reads contratoCliente.Id before any request is made, so a null link throws
    /// there. It deletes by the link's own Id, not by the contract's.
    /// </summary>
    public class ContratoController : ControllerBase<ContratoDTO>
    {
        public ContratoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Links these clients to the contract.</summary>
        public Task<Result<bool>> AddClientes(ContratoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("clientes", info, path, method, lineNumber);

        /// <summary>Client links of this contract.</summary>
        public Task<Result<List<ContratoClienteDTO>>> GetContratosCliente(Guid idContrato, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<ContratoClienteDTO>>($"clientes/{idContrato}", path, method, lineNumber);

        /// <summary>Contract links of this client.</summary>
        public Task<Result<List<ContratoClienteDTO>>> GetContratosPorCliente(Guid idCliente, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<ContratoClienteDTO>>($"cliente/{idCliente}", path, method, lineNumber);

        /// <summary>Removes this client-contract link.</summary>
        public Task<Result<bool>> RemoveCliente(ContratoClienteDTO contratoCliente, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"clientes/{contratoCliente.Id}", path, method, lineNumber);
    }
}
