/*
 * Calls the boleto routes of the API. Most methods hand their argument straight to PostAsync.
 * GerarRemessa adds a local step: it saves the returned file to disk and folds both a request
 * failure and a file-writing failure into one Result<bool>.
 */
using ApiClient.Exceptions;
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class BoletoController : ControllerBase<BoletoDTO>
    {
        public BoletoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Creates the boletos of these installments.</summary>
        public Task<Result<List<BoletoDTO>>> GerarBoletos(List<BoletoDTO> boletos, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<BoletoDTO>>("gerar", boletos, path, method, lineNumber);

        /// <summary>Creates the boletos of these invoices.</summary>
        public Task<Result<bool>> GerarBoletosFromFatura(FaturaBoletoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("gerarfaturas", info, path, method, lineNumber);

        /// <summary>Has the server build the remittance file of these boletos and writes it to caminho (a local path).</summary>
        public async Task<Result<bool>> GerarRemessa(List<BoletoDTO> boletos, string caminho, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
        {
            // The list of boletos is the request body, and the remittance file comes back as a
            // MemoryStream.
            var arquivo = await PostAsync<MemoryStream>("remessa", boletos, path, method, lineNumber);
            // A failed request returns its Error unchanged, and nothing is written to caminho.
            if (!arquivo.IsSuccess)
                return Result<bool>.Fail(arquivo.Error);
            try
            {
                // ToArray copies the whole stream whatever its Position is, so every byte is
                // written. WriteAllBytesAsync creates the file or overwrites one already at
                // caminho.
                await File.WriteAllBytesAsync(caminho, arquivo.Value.ToArray());
            }
            catch (Exception ex)
            {
                // An I/O failure, such as a bad path or a missing permission, is turned into a
                // failed Result through ToError instead of reaching the caller as an exception.
                return Result<bool>.Fail(ex.ToError());
            }
            // Success is reported only after the bytes have been written.
            return Result<bool>.Success(true);
        }

        /// <summary>Reads a bank return file.</summary>
        public Task<Result<List<DetalheRetornoBoletoDTO>>> Retorno(RetornoBoletoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<DetalheRetornoBoletoDTO>>("retorno", info, path, method, lineNumber);
    }
}
