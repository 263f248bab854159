/*
 * Holds one process-wide SingleHttpClient and logger, and hands out controllers built on them.
 * SetClient replaces both: it picks the production or test setting name, reads the address from
 * the environment through ApiSettings.Get and builds a new client. SetEmpresa writes the company
 * id onto the current client, and AuthenticationController.Authenticate stores the token on the
 * client its controller holds, so controllers made from that client share both. Call SetClient
 * first: a later SetClient swaps in a new client, which leaves the company and token on the old
 * instance and on controllers already handed out.
 */
using ApiClient.Configuration;
using ApiClient.Controllers;
using Dominio.DTO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace ApiClient
{
    /// <summary>
    /// Entry point of the program into the API: SetClient once at start-up, SetEmpresa on every
    /// change of company, and one accessor per controller, each giving a controller that shares
    /// the client (and so its token and company).
    /// </summary>
    public static class ApiHandler
    {
        /// <summary>
        /// Until SetClient runs, the client has a null address and carries the production setting
        /// name; any controller taken before then keeps this instance.
        /// </summary>
        private static SingleHttpClient _client = new(null, ApiSettings.ApiUrl);
        /// <summary>
        /// NullLogger discards every entry, so nothing is logged before SetClient runs or after it
        /// runs with log false.
        /// </summary>
        private static ILogger _logger = NullLogger.Instance;

        /// <summary>
        /// Reading this after SetClient gives the new instance, not the one held by controllers
        /// created earlier.
        /// </summary>
        internal static SingleHttpClient Client => _client;
        internal static ILogger Logger => _logger;

        /// <summary>
        /// Points ApiClient at the production address (setting SINGLE_API_URL) or, with teste, at
        /// the test address (SINGLE_API_URL_TESTE). With log false the calls are not logged.
        /// </summary>
        public static void SetClient(bool log, bool teste, ILogger logger)
        {
            // The constant is the name of an environment variable, not an address: with teste
            // true, SINGLE_API_URL_TESTE is looked up instead of SINGLE_API_URL.
            var setting = teste ? ApiSettings.ApiUrlTeste : ApiSettings.ApiUrl;
            // Get returns null for an unset or blank variable and otherwise trims trailing slashes
            // and adds exactly one, so a value ending in two slashes ends in one. The setting name
            // travels with the address, and the company id and token set on the previous client
            // are not copied to this one.
            _client = new SingleHttpClient(ApiSettings.Get(setting), setting);
            // When log is false, the logger argument is ignored.
            _logger = log ? logger : NullLogger.Instance;
        }

        /// <summary>The company sent with later requests; null at sign-out.</summary>
        public static void SetEmpresa(EmpresaDTO? empresa) => _client.IdEmpresa = empresa?.Id;

        /// <summary>
        /// Each accessor builds a new controller around the current _client and _logger. The
        /// controller keeps those references, so it misses a later SetClient but shares any state
        /// written later to that same client, such as the company id.
        /// </summary>
        public static AdministradoraController AdministradoraController() => new(_client, _logger);
        public static AuthenticationController AuthenticationController() => new(_client, _logger);
        public static BaixaTituloController BaixaTituloController() => new(_client, _logger);
        public static BemController BemController() => new(_client, _logger);
        public static BoletoController BoletoController() => new(_client, _logger);
        public static CaixaController CaixaController() => new(_client, _logger);
        public static CartaoController CartaoController() => new(_client, _logger);
        public static CartaoCorporativoController CartaoCorporativoController() => new(_client, _logger);
        public static CarteiraController CarteiraController() => new(_client, _logger);
        public static CestController CestController() => new(_client, _logger);
        public static ChatController ChatController() => new(_client, _logger);
        public static ClientesController ClientesController() => new(_client, _logger);
        public static ConciliacaoBancariaController ConciliacaoBancariaController() => new(_client, _logger);
        public static ConfiguracaoBoletoController ConfiguracaoBoletoController() => new(_client, _logger);
        public static ConfiguracaoEmailController ConfiguracaoEmailController() => new(_client, _logger);
        public static ConfiguracaoFinanceiroController ConfiguracaoFinanceiroController() => new(_client, _logger);
        public static ConfiguracaoFiscalProdutoController ConfiguracaoFiscalProdutoController() => new(_client, _logger);
        public static ConfiguracaoNfeController ConfiguracaoNfeController() => new(_client, _logger);
        public static ConfiguracaoNfseController ConfiguracaoNfseController() => new(_client, _logger);
        public static ConfiguracaoPixController ConfiguracaoPixController() => new(_client, _logger);
        public static ContaBancariaController ContaBancariaController() => new(_client, _logger);
        public static ContratoController ContratoController() => new(_client, _logger);
        public static EmailController EmailController() => new(_client, _logger);
        public static EmpresasController EmpresasController() => new(_client, _logger);
        public static EstoquesController EstoquesController() => new(_client, _logger);
        public static FaturaController FaturaController() => new(_client, _logger);
        public static FilesController FilesController() => new(_client, _logger);
        public static FormaPagamentoController FormaPagamentoController() => new(_client, _logger);
        public static FornecedoresController FornecedoresController() => new(_client, _logger);
        public static FuncionariosController FuncionariosController() => new(_client, _logger);
        public static ItemEstoqueController ItemEstoqueController() => new(_client, _logger);
        public static LancamentoFinanceiroController LancamentoFinanceiroController() => new(_client, _logger);
        public static ManifestacaoDestinatarioController ManifestacaoDestinatarioController() => new(_client, _logger);
        public static MovimentoController MovimentoController() => new(_client, _logger);
        public static NaturezaOperacaoController NaturezaOperacaoController() => new(_client, _logger);
        public static NaturezaServicoController NaturezaServicoController() => new(_client, _logger);
        public static NaturezaTituloController NaturezaTituloController() => new(_client, _logger);
        public static NcmController NcmController() => new(_client, _logger);
        public static PdvController PdvController() => new(_client, _logger);
        public static PerfilUsuarioController PerfilUsuarioController() => new(_client, _logger);
        public static PessoasController PessoasController() => new(_client, _logger);
        public static ProdutosController ProdutosController() => new(_client, _logger);
        public static ReajusteICMSController ReajusteICMSController() => new(_client, _logger);
        public static RelatorioController RelatorioController() => new(_client, _logger);
        public static ReportController ReportController() => new(_client, _logger);
        public static SangriaController SangriaController() => new(_client, _logger);
        public static SerieDocumentoFiscalController SerieDocumentoFiscalController() => new(_client, _logger);
        public static ServicoController ServicoController() => new(_client, _logger);
        public static SociosController SociosController() => new(_client, _logger);
        public static TemplateDashboardController TemplateDashboardController() => new(_client, _logger);
        public static TemplateEmailController TemplateEmailController() => new(_client, _logger);
        public static TipoLancamentoFinanceiroController TipoLancamentoFinanceiroController() => new(_client, _logger);
        public static TipoPagamentoController TipoPagamentoController() => new(_client, _logger);
        public static TituloController TituloController() => new(_client, _logger);
        public static TransferenciaController TransferenciaController() => new(_client, _logger);
        public static UsuariosController UsuariosController() => new(_client, _logger);
        public static VendaController VendaController() => new(_client, _logger);
    }
}
