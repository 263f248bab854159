/*
 * Adds the vehicle view of an asset to ControllerBase<BemDTO>. GetVeiculo reads it with a GET to
 * veiculo/{idBem}, and SaveVeiculo sends it with a POST to veiculo, so the two calls share the
 * route prefix and differ by verb. Both return the VeiculoDTO inside a Result.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class BemController : ControllerBase<BemDTO>
    {
        public BemController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The asset as a vehicle, with its plate.</summary>
        public Task<Result<VeiculoDTO>> GetVeiculo(Guid idBem, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<VeiculoDTO>($"veiculo/{idBem}", path, method, lineNumber);

        /// <summary>Saves a vehicle asset.</summary>
        public Task<Result<VeiculoDTO>> SaveVeiculo(VeiculoDTO veiculo, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<VeiculoDTO>("veiculo", veiculo, path, method, lineNumber);
    }
}
