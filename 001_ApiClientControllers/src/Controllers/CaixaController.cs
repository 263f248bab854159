/*
 * Reads the reports of a cash session from the API. Four GETs keyed by the session id return sales
 * by employee, by product group and by product, plus the overall totals. One GET keyed by a PDV id
 * returns that PDV's next shift as a Turno enum, and one POST returns the closing report as raw
 * bytes. Every call passes the caller's file, member and line to the ControllerBase helpers and
 * yields a Result. The session id is the only link between the four report calls, so a screen
 * showing them together makes four separate requests.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>
    /// ReportFechamentoCaixa hands the MemoryStream to the caller, who is left to dispose of it;
    /// unlike BoletoController.GerarRemessa, nothing here writes to disk.
    /// </summary>
    public class CaixaController : ControllerBase<CaixaDTO>
    {
        public CaixaController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Sales by employee in this cash session.</summary>
        public Task<Result<List<CaixaFuncionarioDTO>>> GetFuncionariosCaixa(Guid idCaixa, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<CaixaFuncionarioDTO>>($"funcionarios/{idCaixa}", path, method, lineNumber);

        /// <summary>Sales by product group in this cash session.</summary>
        public Task<Result<List<CaixaGrupoProdutoDTO>>> GetGruposProdutoCaixa(Guid idCaixa, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<CaixaGrupoProdutoDTO>>($"grupos/{idCaixa}", path, method, lineNumber);

        /// <summary>Products sold in this cash session.</summary>
        public Task<Result<List<CaixaProdutoDTO>>> GetProdutosCaixa(Guid idCaixa, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<CaixaProdutoDTO>>($"produtos/{idCaixa}", path, method, lineNumber);

        /// <summary>Totals of this cash session.</summary>
        public Task<Result<RelatorioCaixaGeralDTO>> GetRelatorioCaixa(Guid idCaixa, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<RelatorioCaixaGeralDTO>($"relatorio/{idCaixa}", path, method, lineNumber);

        /// <summary>The next shift of this PDV.</summary>
        public Task<Result<Turno>> ObterProximoTurno(Guid idPdv, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<Turno>($"proximoturno/{idPdv}", path, method, lineNumber);

        /// <summary>Closing report of the session (PDF bytes).</summary>
        public Task<Result<MemoryStream>> ReportFechamentoCaixa(ReportFechamentoCaixaInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<MemoryStream>("fechamento", info, path, method, lineNumber);
    }
}
