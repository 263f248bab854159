/*
 * Handles the fiscal side of movements under the prefix "movimento/": cancelling, voiding, storing
 * SEFAZ replies and the NF-e XML, and searching. The three ProcessaRetorno overloads are picked at
 * compile time by the reply type. Each posts to "retornoautorizacao", "retornoinutilizacao" or
 * "retornoevento" and returns the stored reply. The same segments serve reading and deleting, with
 * an id in the path. GetRetornos and SaveNfeRetornos carry the same NfeRetornoInfo, so one call's
 * Value can be sent back through the other.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>
    /// The path id changes meaning with the verb. GET "retornoinutilizacao/{idMovimento}" lists the
    /// movement's voiding replies, while DELETE on the same path shape removes one reply by its own
    /// id. Cancelar and Inutilizar both post no body, and of the two only Inutilizar returns a
    /// MovimentoDTO.
    /// </summary>
    public class MovimentoController : ControllerBase<MovimentoDTO>
    {
        /// <summary>
        /// GetRetornos escapes the NF-e key and maps a null key to an empty segment, giving
        /// "movimento/retornos/". SearchNfe posts its filter to "searchnfe", a route separate from
        /// the inherited Search at "search", and returns the same paged SearchedInfo shape.
        /// FixMovimentosEstoque posts item ids and gets the rebuilt items back as ItemMovimentoDTO.
        /// </summary>
        public MovimentoController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Marks the movement cancelled.</summary>
        public Task<Result<bool>> Cancelar(Guid idMovimento, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>($"cancelar/{idMovimento}", null, path, method, lineNumber);

        /// <summary>Deletes a stored authorization reply.</summary>
        public Task<Result<bool>> DeleteRetornoAutorizacao(Guid id, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"retornoautorizacao/{id}", path, method, lineNumber);

        /// <summary>Deletes a stored event reply.</summary>
        public Task<Result<bool>> DeleteRetornoEvento(Guid id, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"retornoevento/{id}", path, method, lineNumber);

        /// <summary>Deletes a stored voiding reply.</summary>
        public Task<Result<bool>> DeleteRetornoInutilizacao(Guid id, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"retornoinutilizacao/{id}", path, method, lineNumber);

        /// <summary>Rebuilds the stock movements of these movement items.</summary>
        public Task<Result<List<ItemMovimentoDTO>>> FixMovimentosEstoque(List<Guid> idsItemMovimento, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<List<ItemMovimentoDTO>>("fixmovimentosestoque", idsItemMovimento, path, method, lineNumber);

        /// <summary>Stored voiding replies of the movement.</summary>
        public Task<Result<List<RetornoInutilizacaoNfeDTO>>> GetRetornoInutilizacao(Guid idMovimento, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<RetornoInutilizacaoNfeDTO>>($"retornoinutilizacao/{idMovimento}", path, method, lineNumber);

        /// <summary>Stored authorization and event replies for this NF-e key.</summary>
        public Task<Result<NfeRetornoInfo>> GetRetornos(string chave, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<NfeRetornoInfo>($"retornos/{Uri.EscapeDataString(chave ?? "")}", path, method, lineNumber);

        /// <summary>Marks the movement's number voided.</summary>
        public Task<Result<MovimentoDTO>> Inutilizar(Guid idMovimento, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<MovimentoDTO>($"inutilizar/{idMovimento}", null, path, method, lineNumber);

        /// <summary>Stores this SEFAZ authorization reply.</summary>
        public Task<Result<RetornoAutorizacaoNfeDTO>> ProcessaRetorno(RetornoAutorizacaoNfeDTO retorno, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<RetornoAutorizacaoNfeDTO>("retornoautorizacao", retorno, path, method, lineNumber);

        /// <summary>Stores this SEFAZ voiding reply.</summary>
        public Task<Result<RetornoInutilizacaoNfeDTO>> ProcessaRetorno(RetornoInutilizacaoNfeDTO retorno, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<RetornoInutilizacaoNfeDTO>("retornoinutilizacao", retorno, path, method, lineNumber);

        /// <summary>Stores this SEFAZ event reply.</summary>
        public Task<Result<RetornoEventoNfeDTO>> ProcessaRetorno(RetornoEventoNfeDTO retorno, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<RetornoEventoNfeDTO>("retornoevento", retorno, path, method, lineNumber);

        /// <summary>Replaces the NF-e data and its stored replies.</summary>
        public Task<Result<bool>> SaveNfeRetornos(NfeRetornoInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("retornos", info, path, method, lineNumber);

        /// <summary>Stores the authorized NF-e XML.</summary>
        public Task<Result<bool>> SaveXmlNfe(XmlNfeDTO xml, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("xml", xml, path, method, lineNumber);

        /// <summary>Fiscal movements matching the filter.</summary>
        public Task<Result<SearchedInfo<MovimentoDTO>>> SearchNfe(SearchNfeInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<SearchedInfo<MovimentoDTO>>("searchnfe", info, path, method, lineNumber);
    }
}
