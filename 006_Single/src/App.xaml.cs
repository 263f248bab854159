/*
 * Runs the WPF application: on startup it fixes the culture to pt-BR, registers legacy code-page
 * encodings, hooks logging for unhandled exceptions, awaits the update step and then shows the
 * Login window taken from the container. The container is built by ConfigureServices into two
 * independent providers, Services and ServicesDialog, which share most registrations through
 * SetServices. Services stays null until ConfigureServices runs; OnStartup's null-conditional
 * calls then resolve no logger and show no window. Every registration is a singleton, so each
 * provider hands out one instance per type.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Events;
using Serilog.Templates;
using Single.Controls;
using Single.Helper;
using Single.Services;
using Single.View;
using Single.ViewModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

namespace Single
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// True whenever Application.Current is not an App, including when it is null, as happens
        /// when the XAML designer hosts controls without this application running.
        /// </summary>
        public static bool InDesignMode() => !(Application.Current is App);

        /// <summary>
        /// The order matters: culture and encodings first, then the exception hooks, so failures
        /// during the awaited update are logged. The Login window and base.OnStartup only run after
        /// UpdateHelper.UpdateApp completes.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            // Only the current thread's formatting culture is set; CurrentUICulture is left
            // unchanged.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("pt-BR");
            // WPF bindings format through FrameworkElement.Language rather than the thread
            // culture, so the default metadata is overridden for the whole tree. For example, a
            // bound decimal 1234.5 then shows as 1234,5.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            // Without this provider .NET cannot return legacy code pages such as Windows-1252 from
            // Encoding.GetEncoding.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            SetupExceptionHandling();

            // The logger is null when Services has not been built yet, and UpdateApp receives that
            // null.
            ILogger<App>? logger = App.Current.Services?.GetService<ILogger<App>>();

            await UpdateHelper.UpdateApp(logger);

            // GetRequiredService throws if Login is not registered. Login is registered as a
            // singleton, so later resolutions return this same window.
            Login? _login = Services?.GetRequiredService<Login>();
            _login?.Show();

            base.OnStartup(e);
        }

        private void SetupExceptionHandling()
        {
            // An AppDomain unhandled exception cannot be marked handled, so this only records it
            // before the runtime decides whether the process ends.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => LogUnhandledException(
                (Exception)e.ExceptionObject,
                "AppDomain.CurrentDomain.UnhandledException");

            DispatcherUnhandledException += (s, e) =>
            {
                LogUnhandledException(e.Exception, "Application.Current.DispatcherUnhandledException");
                // Marking the exception handled keeps the application running after an exception
                // on the UI dispatcher thread.
                e.Handled = true;
            };

            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                LogUnhandledException(e.Exception, "TaskScheduler.UnobservedTaskException");
                // SetObserved keeps an unobserved faulted task from being escalated by the runtime
                // after it is logged.
                e.SetObserved();
            };
        }

        /// <summary>
        /// The message starts with the source name and, when the assembly lookup succeeds, is
        /// replaced by the assembly name and version, so the source appears only if that lookup
        /// fails. The finally block logs the original exception either way.
        /// </summary>
        private void LogUnhandledException(Exception exception, string source)
        {
            // With no provider or no registered logger, both calls below are skipped and nothing
            // is recorded.
            ILogger<App>? logger = App.Current.Services?.GetService<ILogger<App>>();

            string message = $"Unhandled exception ({source})";
            try
            {
                System.Reflection.AssemblyName assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
                message = $"Unhandled exception in {assemblyName.Name} v{assemblyName.Version}";
            }
            catch (Exception ex)
            {
                logger?.LogCritical(ex, "Exception in LogUnhandledException");
            }
            finally
            {
                logger?.LogCritical(exception, message);
            }

        }

        #region IoC

        /// <summary>
        /// Hides Application.Current with a typed cast: null stays null, but any other Application
        /// subclass makes the cast throw InvalidCastException.
        /// </summary>
        public new static App Current => (App)Application.Current;

        /// <summary>
        /// Main container, assigned only by ConfigureServices; OnStartup and the exception logger
        /// resolve from it.
        /// </summary>
        public IServiceProvider? Services { get; private set; }
        /// <summary>
        /// Second container built from its own collection, so types registered in both providers
        /// get separate singleton instances.
        /// </summary>
        public IServiceProvider? ServicesDialog { get; private set; }

        /// <summary>
        /// Builds both containers. Logging, Login and the view models in the region below are added
        /// only to Services. ISessionService, ReajusteICMSViewModel and everything in SetServices
        /// go into both, which means two independent instances of each, one per provider.
        /// </summary>
        public void ConfigureServices()
        {
            var services = new ServiceCollection();
            var servicesDialog = new ServiceCollection();

            // The global minimum level is Information, so the console's Verbose restriction still
            // lets nothing below Information through. The file sink writes one JSON object per
            // line holding timestamp, level and all properties. It rolls daily, keeps 7 files,
            // caps each at 1073741824 bytes (1 GiB) and allows shared access between processes.
            // Every event passes through LogEnricher.
            var log = new LoggerConfiguration().MinimumLevel.Information()
                .WriteTo.Console(
                    theme: null,
                    restrictedToMinimumLevel: LogEventLevel.Verbose,
                    outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                .WriteTo.File(
                    formatter: new Serilog.Templates.ExpressionTemplate("{ {@t, @l, ..@p} }\n"),
                    path: $@"{LocalFileHelper.PATHLOG}\log.json",
                    restrictedToMinimumLevel: LogEventLevel.Information,
                    rollingInterval: RollingInterval.Day,
                    shared: true,
                    retainedFileCountLimit: 7,
                    fileSizeLimitBytes: 1073741824L)
                .Enrich.With<LogEnricher>()
                .CreateLogger();

            // With dispose set to false, disposing the provider does not dispose or flush the
            // Serilog logger. No logging is added to the dialog collection.
            services.AddLogging(builder => builder.AddSerilog(logger: log, dispose: false));

            services.AddSingleton<ISessionService, SessionService>();
            servicesDialog.AddSingleton<ISessionService, SessionService>();

            #region View

            // Singleton window: OnStartup shows it, and any later resolution returns the same
            // instance.
            services.AddSingleton<Login>();

            #endregion

            #region ViewModel

            services.AddSingleton<LoginViewModel>();
            services.AddSingleton<MainViewModel>();
            services.AddSingleton<MainPdvViewModel>();
            services.AddSingleton<DashboardViewModel>();
            services.AddSingleton<PainelControleViewModel>();
            services.AddSingleton<CadastroEmpresaViewModel>();
            services.AddSingleton<GerenciamentoUsuarioViewModel>();
            services.AddSingleton<AbrirCaixaViewModel>();
            services.AddSingleton<FecharCaixaViewModel>();
            services.AddSingleton<SangriaViewModel>();
            services.AddSingleton<PagamentoViewModel>();
            services.AddSingleton<VisualizarVendasViewModel>();
            services.AddSingleton<ConciliacaoBancariaViewModel>();
            services.AddSingleton<ReajusteICMSViewModel>();
            servicesDialog.AddSingleton<ReajusteICMSViewModel>();
            services.AddSingleton<NfePdvViewModel>();
            services.AddSingleton<MesasViewModel>();
            services.AddSingleton<MesaViewModel>();
            services.AddSingleton<ChatViewModel>();
            services.AddSingleton<ClientePdvViewModel>();
            services.AddSingleton<ProdutosPdvViewModel>();


            // The shared list goes into both collections; SetServices must run before the build
            // calls below for the registrations to take effect.
            SetServices(services);
            SetServices(servicesDialog);
            #endregion

            // Each provider takes a snapshot of its collection when built, so anything added
            // afterwards is not resolvable from it.
            Services = services.BuildServiceProvider();
            ServicesDialog = servicesDialog.BuildServiceProvider();
        }

        /// <summary>
        /// Adds the shared registrations to whichever collection is passed. It is called once for
        /// each container, so a type added here becomes resolvable from both Services and
        /// ServicesDialog as separate singletons.
        /// </summary>
        private void SetServices(ServiceCollection services)
        {
            services.AddSingleton<BuscaClienteViewModel>();
            services.AddSingleton<BuscaFuncionarioViewModel>();
            services.AddSingleton<BuscaFornecedorViewModel>();
            services.AddSingleton<BuscaSocioViewModel>();
            services.AddSingleton<BuscaAdministradoraViewModel>();
            services.AddSingleton<CadastroClienteViewModel>();
            services.AddSingleton<CadastroFornecedorViewModel>();
            services.AddSingleton<CadastroFuncionarioViewModel>();
            services.AddSingleton<CadastroSocioViewModel>();
            services.AddSingleton<CadastroAdministradoraViewModel>();
            services.AddSingleton<EmpresaViewModel>();
            services.AddSingleton<CadastroGrupoEmpresarialViewModel>();
            services.AddSingleton<BuscaProdutoViewModel>();
            services.AddSingleton<CadastroProdutoViewModel>();
            services.AddSingleton<BuscaEstoqueViewModel>();
            services.AddSingleton<CadastroEstoqueViewModel>();
            services.AddSingleton<BuscaTipoLancamentoFinanceiroViewModel>();
            services.AddSingleton<CadastroTipoLancamentoFinanceiroViewModel>();
            services.AddSingleton<BuscaNaturezaTituloViewModel>();
            services.AddSingleton<CadastroNaturezaTituloViewModel>();
            services.AddSingleton<BuscaNaturezaOperacaoViewModel>();
            services.AddSingleton<CadastroNaturezaOperacaoViewModel>();
            services.AddSingleton<BuscaTributacaoICMSViewModel>();
            services.AddSingleton<CadastroTributacaoICMSViewModel>();
            services.AddSingleton<BuscaTributacaoIPIViewModel>();
            services.AddSingleton<CadastroTributacaoIPIViewModel>();
            services.AddSingleton<BuscaTributacaoPISCOFINSViewModel>();
            services.AddSingleton<CadastroTributacaoPISCOFINSViewModel>();
            services.AddSingleton<BuscaConfiguracaoFiscalProdutoViewModel>();
            services.AddSingleton<CadastroConfiguracaoFiscalProdutoViewModel>();
            services.AddSingleton<BuscaSerieDocumentoFiscalViewModel>();
            services.AddSingleton<CadastroSerieDocumentoFiscalViewModel>();
            services.AddSingleton<BuscaNcmViewModel>();
            services.AddSingleton<CadastroNcmViewModel>();
            services.AddSingleton<BuscaFormaPagamentoViewModel>();
            services.AddSingleton<CadastroFormaPagamentoViewModel>();
            services.AddSingleton<BuscaTipoPagamentoViewModel>();
            services.AddSingleton<CadastroTipoPagamentoViewModel>();
            services.AddSingleton<BuscaCarteiraViewModel>();
            services.AddSingleton<CadastroCarteiraViewModel>();
            services.AddSingleton<BuscaContaBancariaViewModel>();
            services.AddSingleton<CadastroContaBancariaViewModel>();
            services.AddSingleton<BuscaCarteiraBancariaViewModel>();
            services.AddSingleton<CadastroCarteiraBancariaViewModel>();

            services.AddSingleton<FluxoTituloViewModel>();
            services.AddSingleton<TituloViewModel>();
            services.AddSingleton<FluxoLancamentoFinanceiroViewModel>();
            services.AddSingleton<LancamentoFinanceiroViewModel>();
            services.AddSingleton<FluxoBaixaTituloViewModel>();
            services.AddSingleton<BoletoViewModel>();

            services.AddSingleton<BuscaContratoViewModel>();
            services.AddSingleton<CadastroContratoViewModel>();
            services.AddSingleton<FaturaViewModel>();

            services.AddSingleton<FaturamentoTituloViewModel>();
            services.AddSingleton<BaixaTituloViewModel>();

            services.AddSingleton<FluxoMovimentoViewModel>();
            services.AddSingleton<MovimentoViewModel>();
            services.AddSingleton<ItemMovimentoViewModel>();
            services.AddSingleton<ConfiguracaoNfeViewModel>();
            services.AddSingleton<NfeViewModel>();
            services.AddSingleton<ManifestacaoDestinatarioViewModel>();

            services.AddSingleton<BuscaConfiguracaoBoletoViewModel>();
            services.AddSingleton<CadastroConfiguracaoBoletoViewModel>();

            services.AddSingleton<BuscaConfiguracaoEmailViewModel>();
            services.AddSingleton<CadastroConfiguracaoEmailViewModel>();

            services.AddSingleton<BuscaTransferenciaViewModel>();
            services.AddSingleton<CadastroTransferenciaViewModel>();

            services.AddSingleton<BuscaCartaoCorporativoViewModel>();
            services.AddSingleton<CadastroCartaoCorporativoViewModel>();
            services.AddSingleton<FaturaCartaoCorporativoViewModel>();

            services.AddSingleton<BuscaNaturezaServicoViewModel>();
            services.AddSingleton<CadastroNaturezaServicoViewModel>();
            services.AddSingleton<FluxoServicoViewModel>();
            services.AddSingleton<ServicoViewModel>();
            services.AddSingleton<NfseViewModel>();


            services.AddSingleton<BuscaBemViewModel>();
            services.AddSingleton<CadastroBemViewModel>();

            services.AddSingleton<ConfiguracaoFinanceiroViewModel>();
            services.AddSingleton<ConfiguracaoNfseViewModel>();
            services.AddSingleton<ConfiguracaoFiscalProdutoViewModel>();

            services.AddSingleton<MutuoFinanceiroViewModel>();
            services.AddSingleton<EstoquesViewModel>();

            services.AddSingleton<ImportacaoXmlViewModel>();

            services.AddSingleton<BuscaConfiguracaoPdvViewModel>();
            services.AddSingleton<CadastroConfiguracaoPdvViewModel>();

            services.AddSingleton<BuscaPerfilUsuarioViewModel>();
            services.AddSingleton<CadastroPerfilUsuarioViewModel>();


            services.AddSingleton<BuscaCartaoViewModel>();
            services.AddSingleton<CadastroCartaoViewModel>();

            services.AddSingleton<GerenciamentoPdvViewModel>();

            services.AddSingleton<ConfiguracaoPixViewModel>();

            // Registered in both containers, so each provider has its own DialogOpener instance.
            services.AddSingleton<DialogOpener>();

            services.AddSingleton<BuscaRelatorioViewModel>();
            services.AddSingleton<CadastroRelatorioViewModel>();

            services.AddSingleton<BuscaTemplateEmailViewModel>();
            services.AddSingleton<CadastroTemplateEmailViewModel>();
        }

        #endregion
    }
}
