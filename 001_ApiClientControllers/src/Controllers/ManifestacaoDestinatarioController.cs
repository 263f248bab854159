/*
 * Keeps the state of the current company's DF-e distribution queries under the prefix
 * "manifestacaodestinatario/". UltNSU and UltimaConsulta are parameterless GETs that return the
 * last NSU as a string and the last query time as a nullable DateTime, so a reply may hold a null
 * Value. ProcessarRetorno posts a DistDFe reply to "retorno" and gets the stored reply back.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class ManifestacaoDestinatarioController : ControllerBase<ManifestacaoDestinatarioDTO>
    {
        public ManifestacaoDestinatarioController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Stores the documents of a DistDFe reply.</summary>
        public Task<Result<RetornoNfeDistDFeDTO>> ProcessarRetorno(RetornoNfeDistDFeDTO retorno, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<RetornoNfeDistDFeDTO>("retorno", retorno, path, method, lineNumber);

        /// <summary>Last NSU received for the current company.</summary>
        public Task<Result<string>> UltNSU([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<string>("ultnsu", path, method, lineNumber);

        /// <summary>Time of the current company's last DF-e query.</summary>
        public Task<Result<DateTime?>> UltimaConsulta([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<DateTime?>("ultimaconsulta", path, method, lineNumber);
    }
}
