/*
 * Drives a paged screen of movements with electronic fiscal documents. It builds a filter from
 * bound properties, loads pages from the movement API, and runs send, status check, cancel,
 * Inutilizar, correction letter, XML and PDF actions through NfeHelper. Loaded must run first,
 * because it puts the NF-e configuration into the session and creates the helper that the commands
 * and the three-minute status timer use. Check marks are kept per page in _dic through each row's
 * Checked event, MovimentosChecked flattens them, and the command predicates read that list.
 * Actions set _keepCurrentPage before calling Search so the refreshed list stays on the same page.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using NFe.Servicos.Retorno;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.ModelView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Single.ViewModel
{
    [Module(Modules.Movimento, SubModules.NFe)]
    public class NfeViewModel : BuscaBaseViewModel<MovimentoDTO>
    {
        /// <summary>
        /// Compared with Nfe.Status on each row and with cStat of authorization returns. The
        /// selection commands let rows at 100 be cancelled or corrected, but block sending them or
        /// passing them to Inutilizar.
        /// </summary>
        private const int StatusAutorizado = 100;
        /// <summary>
        /// Rows at 105 are not re-sent: the send actions query their returns instead. When every
        /// checked row is at 105, the send button reads Verificar Status.
        /// </summary>
        private const int StatusEmProcessamento = 105;

        private NfeHelper _nfeHelper;
        private bool _firstTime = true;
        private ConfiguracaoNfeDTO? _configuracaoNfe;
        /// <summary>
        /// Checked movements keyed by page number. For example, checking id A on page 2 and id B on
        /// page 3 gives {2:[A],3:[B]}. It keeps checks from pages that are no longer in Items, is
        /// emptied by Search and SelectTodos, and never holds the same Id twice under one page.
        /// </summary>
        private readonly Dictionary<int, List<MovimentoDTO>> _dic;
        /// <summary>
        /// Set while Enviar runs, so a second send started before the first completes returns at
        /// once. It is reset in the finally block.
        /// </summary>
        private bool _sending;
        /// <summary>
        /// One-shot flag: Search reads it and then clears it. It must therefore be set right before
        /// the Search call that should keep CurrentPage.
        /// </summary>
        private bool _keepCurrentPage;
        /// <summary>
        /// Page being fetched by SelectTodos. CheckAllItem files checked rows under this key
        /// because those rows are not on CurrentPage.
        /// </summary>
        private int _currentPageAll;

        private RetornoNfeStatusServico? retornoStatusNfe;
        private RetornoNfeStatusServico? retornoStatusNfce;
        private NaturezaOperacaoDTO? naturezaOperacao;
        private NaturezaMovimento? naturezaMovimento;
        private ProdutoDTO? produto;
        private SituacaoMovimento? situacaoMovimento;
        private DateTime? dataEmissaoInicio;
        private DateTime? dataEmissaoFinal;
        private DateTime? dataMovimentoInicio;
        private DateTime? dataMovimentoFinal;
        private PessoaDTO? emitenteDestinatario;
        private long? codigo;
        private string? numero;
        private string? chave;
        private string? btnEnviar;
        private bool autorizadas;
        private bool rejeitadas;
        private MovimentoDTO? selectedNfe;
        private bool isInvalid;
        private ObservableCollection<string>? erros;
        private string? movimentoInvalid;

        public NfeViewModel(Services.ISessionService session) : base(session)
        {
            CheckStatusNfeCommand = new RelayCommand(CheckStatusNfe);
            CheckStatusNfceCommand = new RelayCommand(CheckStatusNfce);
            EnviarSelectedNfeCommand = new RelayCommand(EnviarSelectedNfe, CanEnviarSelectedNfe);
            EnviarNfeCommand = new RelayCommand<MovimentoDTO>(EnviarNfe);
            CancelarCommand = new RelayCommand(Cancelar, CanCancelar);
            InutilizarCommand = new RelayCommand(Inutilizar, CanInutilizar);
            CartaCorrecaoCommand = new RelayCommand(CartaCorrecao, CanCartaCorrecao);
            SelectNfeCommand = new RelayCommand<MovimentoDTO>(SelectNfe);
            ViewXmlCommand = new RelayCommand<MovimentoDTO>(ViewXml);
            ViewPdfCommand = new RelayCommand<MovimentoDTO>(ViewPdf);
            SelectTodosCommand = new RelayCommand<bool>(SelectTodos);
            OpenConfiguracaoNfeCommand = new RelayCommand(OpenConfiguracaoNfe);
            RetornosCommand = new RelayCommand(Retornos, CanRetornos);
            EditCommand = new SingleRelayCommand(Edit);
            // The timer runs from construction, but its first tick comes after three minutes;
            // Loaded triggers the first check at once.
            CheckStatusPeriodically();
            Items = new ObservableCollection<MovimentoDTO>();
            Items.FillItems(15);

            ListaTipoNatureza = EnumExtensions.GetEnumListDescriptions<NaturezaMovimento>(typeof(NaturezaMovimento));
            // The empty first entry lets the combo box clear the filter, because the
            // NaturezaMovimento setter maps a blank string to null.
            ListaTipoNatureza.Insert(0, string.Empty);

            ListaSituacao = EnumExtensions.GetEnumListDescriptions<SituacaoMovimento>(typeof(SituacaoMovimento));
            ListaSituacao.Insert(0, string.Empty);

            _dic = [];
            Todos = true;
            BtnEnviar = "Enviar NF-e";
        }

        /// <summary>
        /// Recomputed on each read from _dic, keeping only rows still flagged IsChecked. It yields
        /// an empty list when nothing is checked.
        /// </summary>
        public List<MovimentoDTO> MovimentosChecked => _dic?.SelectMany(x => x.Value).Where(x => x.IsChecked)?.ToList() ?? [];
        protected override void Clean()
        {
            DataEmissaoFinal = null;
            DataEmissaoInicio = null;
            DataMovimentoFinal = null;
            DataMovimentoInicio = null;
            EmitenteDestinatario = null;
            NaturezaOperacao = null;
            NaturezaMovimento = null;
            Produto = null;
            Numero = null;
            Codigo = null;
            Chave = null;
            // Set to blank rather than null to go through the setter, which turns any blank or
            // whitespace text into a null filter.
            SituacaoMovimento = "";
        }

        protected override async void Loaded()
        {
            // Fetches the company configuration only when the session lacks it. A failed call
            // leaves it null, and the check below then stops loading with an error notification.
            if (Session.ConfiguracaoNfe == null)
            {
                var result = await ApiHandler.ConfiguracaoNfeController().GetByEmpresa();

                if (result.ProccessResult())
                    SessionHelper.SetConfiguracaoNfe(result.Value);
            }

            if (Session.ConfiguracaoNfe == null)
            {
                Notification("Configuração da NF-e não definida", NotificationMsg.NotificationType.Error, null);
                return;
            }

            // Search is not awaited, so the helper below is created while the first page may still
            // be loading.
            Search();

            _configuracaoNfe = Session.ConfiguracaoNfe;

            // Rebuilt on each Loaded so it reflects the session configuration. Sends, cancels,
            // corrections and status queries in this class all go through this instance.
            _nfeHelper = new NfeHelper(Session);

            // Runs the status check once immediately, instead of waiting three minutes for the
            // first timer tick.
            if (_firstTime)
            {
                _firstTime = false;
                Timer_Tick(null, null);
            }

            RaisePropertyChanged(nameof(IsSuporteOrSuperUser));
        }

        private void CheckStatusPeriodically()
        {
            DispatcherTimer timer = new();
            timer.Interval = TimeSpan.FromMinutes(3);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        /// <summary>
        /// The NFe query finishes before the NFCe query starts. Failures are swallowed inside
        /// CheckStatusAsync, so a failing first query does not prevent the second.
        /// </summary>
        private async void Timer_Tick(object? sender, EventArgs? e)
        {
            await CheckStatusAsync(ModeloDocumentoFiscal.NFe);
            await CheckStatusAsync(ModeloDocumentoFiscal.NFCe);
        }

        #region Command

        public SingleRelayCommand? EditCommand { get; set; }
        public SingleRelayCommand? DeleteCommand { get; set; }
        public SingleRelayCommand? NewCommand { get; set; }
        public RelayCommand? CheckStatusNfeCommand { get; set; }
        public RelayCommand? CheckStatusNfceCommand { get; set; }
        public RelayCommand? EnviarSelectedNfeCommand { get; set; }
        public RelayCommand<MovimentoDTO>? EnviarNfeCommand { get; set; }
        public RelayCommand? CancelarCommand { get; set; }
        public RelayCommand? InutilizarCommand { get; set; }
        public RelayCommand? CartaCorrecaoCommand { get; set; }
        public RelayCommand<MovimentoDTO>? SelectNfeCommand { get; set; }
        public RelayCommand<MovimentoDTO>? ViewXmlCommand { get; set; }
        public RelayCommand<MovimentoDTO>? ViewPdfCommand { get; set; }
        public RelayCommand<bool>? SelectTodosCommand { get; set; }
        public RelayCommand? OpenConfiguracaoNfeCommand { get; set; }
        public RelayCommand? RetornosCommand { get; set; }

        #endregion Command

        #region Method

        /// <summary>
        /// Reports with the same filter object the grid uses, so the listing matches the current
        /// search.
        /// </summary>
        protected override void Export()
        {
            DialogHelper.Relatorio(new RelatorioInfo()
            {
                ISearchInfo = GetSearchNfeInfo(),
                Entidade = EntidadeRelatorio.NFe,
                Tipo = TipoRelatorio.Listagem,
            });
        }

        /// <summary>
        /// Keeps a single highlighted row by clearing IsSelected on the previous row before marking
        /// the new one. Null and filler rows are ignored.
        /// </summary>
        private void SelectNfe(MovimentoDTO? movimento)
        {
            if (movimento == null || movimento.Filler)
                return;

            var current = Items?.Where(x => x.IsSelected)?.FirstOrDefault();

            if (current != null)
                current.IsSelected = false;

            movimento.IsSelected = true;
            SelectedNfe = movimento;
        }

        /// <summary>
        /// Loads the full movement by Id before opening the dialog, rather than passing the search
        /// row, then refreshes the list after the dialog closes.
        /// </summary>
        protected override async void Edit()
        {
            if (SelectedNfe != null)
            {
                var result = await ApiHandler.MovimentoController().Get(SelectedNfe.Id);
                if (!ProccessResult(result))
                    return;
                DialogHelper.CadastroDialog(result.Value);
                Search();
            }
        }

        private void OpenConfiguracaoNfe()
        {
            // Opens the dialog with an empty configuration when none is loaded, then reruns Loaded
            // so _configuracaoNfe and the helper are rebuilt from the session.
            DialogHelper.CadastroDialog(_configuracaoNfe ?? new());
            Loaded();
        }

        /// <summary>
        /// Works on the highlighted row (SelectedNfe), which can differ from the set of checked
        /// rows.
        /// </summary>
        private void Retornos()
        {
            if (SelectedNfe == null)
                return;

            DialogHelper.RetornosNfe(SelectedNfe?.MovimentoFiscal?.Nfe, SelectedNfe.Id);
        }

        private bool CanRetornos()
        {
            return SelectedNfe != null;
        }

        private async void EnviarSelectedNfe()
        {
            // If any checked row is at 105, the whole selection goes down the status check path
            // and nothing is sent. Otherwise all checked rows are sent as one batch.
            if (MovimentosChecked.Any(x => x.MovimentoFiscal?.Nfe?.Status == StatusEmProcessamento))
                CheckEmProcessamento();
            else
                await Enviar(MovimentosChecked);

            // Keeps the list on the page the user was on when the refreshed results arrive.
            _keepCurrentPage = true;
            Search();
        }

        private async void EnviarNfe(MovimentoDTO? movimento)
        {
            if (movimento == null)
                return;

            // A single row at 105 has its returns checked instead of being sent again.
            if (movimento.MovimentoFiscal?.Nfe?.Status == StatusEmProcessamento)
                await CheckEmProcessamento(movimento);
            else
                await Enviar([movimento]);

            _keepCurrentPage = true;
            Search();
        }

        private async void CheckEmProcessamento()
        {
            foreach (var movimento in MovimentosChecked)
                await CheckEmProcessamento(movimento);
        }

        /// <summary>
        /// Re-fetches each movement and validates it against the session company before anything is
        /// sent. The first failure stops the whole batch: a failed fetch returns silently, and an
        /// invalid movement fills the error panel through Invalidate. Example: with three rows
        /// where the second fails validation, none of them is sent.
        /// </summary>
        private async Task Enviar(List<MovimentoDTO> movimentos)
        {
            // Empty input, or a send already running, returns without touching _sending.
            if (movimentos == null || movimentos.Count == 0 || _sending)
                return;

            _sending = true;

            try
            {
            List<MovimentoDTO> toSend = [];
            foreach (var m in movimentos)
            {
                var movimentoResult = await ApiHandler.MovimentoController().Get(m.Id);
                if (!movimentoResult.ProccessResult())
                {
                    _sending = false;
                    return;
                }

                var movimento = movimentoResult.Value;

                var validationResult = movimento.ValidarNfe(Session.Empresa);

                if (!validationResult.IsValid)
                {
                    _sending = false;
                    Invalidate($"Movimento: {movimento.Codigo}", validationResult.Errors ?? []);
                    return;
                }
                else
                    toSend.Add(movimento);
            }

            // Reached only when every movement was fetched and validated. The helper receives the
            // fresh copies, not the list rows.
            await _nfeHelper.EnviarNfe(toSend, DialogHelper.GetNfeSender());
            }
            finally
            {
                _sending = false;
            }
        }

        /// <summary>
        /// Reloads the movement, reads its returns by access key, and passes the first
        /// authorization return with cStat 105 to the helper. When there is none, an empty return
        /// object is passed instead.
        /// </summary>
        private async Task CheckEmProcessamento(MovimentoDTO movimento)
        {
            // Rows without fiscal data have no key to query and are skipped.
            if (movimento == null || movimento.MovimentoFiscal == null || movimento.MovimentoFiscal.Nfe == null)
                return;

            var result = await ApiHandler.MovimentoController().Get(movimento.Id);
            if (result.ProccessResult())
            {
                movimento = result.Value;

                var retornos = await ApiHandler.MovimentoController().GetRetornos(movimento.MovimentoFiscal?.Nfe?.Chave);
                if (retornos.ProccessResult())
                {
                    var retorno = retornos.Value.RetornosAutorizacao?.Where(x => x.cStat == StatusEmProcessamento)?.FirstOrDefault() ?? new();
                    await _nfeHelper.CheckEmProcessamento(movimento, retorno);
                }
            }
        }

        private bool CanEnviarSelectedNfe()
        {
            // Sending needs at least one checked row, with none of them cancelled or already at
            // 100.
            if (MovimentosChecked == null || MovimentosChecked.Count == 0)
                return false;
            return !MovimentosChecked.Any(x => x.Cancelado || x.MovimentoFiscal?.Nfe?.Status == StatusAutorizado);
        }

        /// <summary>
        /// Processes checked rows in order and stops at the first cancellation the helper rejects;
        /// rows cancelled before that stay cancelled. A row whose fetch fails is skipped, and the
        /// loop continues.
        /// </summary>
        private async void Cancelar()
        {
            foreach (var movimento in MovimentosChecked)
            {
                var result = await ApiHandler.MovimentoController().Get(movimento.Id);
                if (result.ProccessResult())
                {
                    var cancelResult = await _nfeHelper.Cancelar(result.Value);
                    if (!cancelResult.ProccessResult())
                        break;
                }
            }

            _keepCurrentPage = true;
            Search();
        }

        private bool CanCancelar()
        {
            if (MovimentosChecked == null || MovimentosChecked.Count == 0)
                return false;

            // Cancelling needs every checked row to be authorized (status 100) and not cancelled,
            // so one unauthorized row disables it. Example: statuses 100 and 105 disable the
            // command.
            return !MovimentosChecked.Any(x => x.Cancelado || x.MovimentoFiscal?.Nfe?.Status != StatusAutorizado);
        }

        /// <summary>
        /// Unlike Cancelar, a failed row does not stop the loop. Each result is reported with the
        /// movement code as context.
        /// </summary>
        private async void Inutilizar()
        {
            foreach (var item in MovimentosChecked)
            {
                var result = await ApiHandler.MovimentoController().Get(item.Id);
                if (result.ProccessResult())
                {
                    var inutilizar = await _nfeHelper.Inutilizar(result.Value);
                    _keepCurrentPage = true;
                    inutilizar.ProccessResult($"Movimento: {item.Codigo}");
                }
            }
            Search();
        }

        private bool CanInutilizar()
        {
            if (MovimentosChecked == null || MovimentosChecked.Count == 0)
                return false;
            // Same rule as sending: no cancelled rows and none at 100.
            return !MovimentosChecked.Any(x => x.Cancelado || x?.MovimentoFiscal?.Nfe?.Status == StatusAutorizado);
        }

        /// <summary>
        /// Runs the helper for each checked row and shows a confirmation for each success. Failures
        /// do not stop the loop.
        /// </summary>
        private async void CartaCorrecao()
        {
            foreach (var item in MovimentosChecked)
            {
                var result = await ApiHandler.MovimentoController().Get(item.Id);
                if (result.ProccessResult())
                {
                    var cce = await _nfeHelper.CartaCorrecao(result.Value);
                    _keepCurrentPage = true;
                    if (cce.ProccessResult())
                        Notification("Evento vinculado a NF-e", NotificationMsg.NotificationType.None, null);
                }
            }
            Search();
        }

        private bool CanCartaCorrecao()
        {
            if (MovimentosChecked == null || MovimentosChecked.Count == 0)
                return false;
            // Same rule as cancelling: every checked row must be authorized and not cancelled.
            return !MovimentosChecked.Any(x => x.Cancelado || x.MovimentoFiscal?.Nfe?.Status != StatusAutorizado);
        }

        /// <summary>
        /// Called after check marks or SelectedNfe change, because the five predicates read
        /// MovimentosChecked or SelectedNfe.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            EnviarSelectedNfeCommand?.NotifyCanExecuteChanged();
            CancelarCommand?.NotifyCanExecuteChanged();
            InutilizarCommand?.NotifyCanExecuteChanged();
            CartaCorrecaoCommand?.NotifyCanExecuteChanged();
            RetornosCommand?.NotifyCanExecuteChanged();
        }

        private async void CheckStatusNfe()
        {
            await CheckStatusAsync(ModeloDocumentoFiscal.NFe);
        }

        /// <summary>
        /// Clears the bound status first, so the previous answer is not shown while the query runs.
        /// Any exception from the query is swallowed and leaves the property null.
        /// </summary>
        private async Task CheckStatusAsync(ModeloDocumentoFiscal modeloDocumentoFiscal)
        {
            try
            {
                if (modeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
                {
                    RetornoStatusNfce = null;
                    RetornoStatusNfce = await _nfeHelper.ConsultaStatus(modeloDocumentoFiscal);
                }
                else
                {
                    RetornoStatusNfe = null;
                    RetornoStatusNfe = await _nfeHelper.ConsultaStatus(modeloDocumentoFiscal);
                }
            }
            catch (Exception)
            {
            }
        }

        private async void CheckStatusNfce()
        {
            await CheckStatusAsync(ModeloDocumentoFiscal.NFCe);
        }

        private async void ViewXml(MovimentoDTO? movimento)
        {
            if (movimento == null)
                return;

            // Uses the full record from the API when the fetch succeeds, otherwise the row as
            // listed.
            movimento = await GetMovimento(movimento);
            DialogHelper.Relatorio(new RelatorioInfo()
            {
                Entidade = EntidadeRelatorio.NFe,
                Padrao = true,
                FormatoRelatorio = FormatoRelatorio.Xml,
                Tipo = TipoRelatorio.Entidade,
                Entity = movimento,
            });
        }

        /// <summary>
        /// Returns the passed row unchanged when the call fails, so the report still opens with the
        /// listed data.
        /// </summary>
        private async Task<MovimentoDTO> GetMovimento(MovimentoDTO movimento)
        {
            var result = await ApiHandler.MovimentoController().Get(movimento.Id);
            if (result.IsSuccess)
                movimento = result.Value;
            return movimento;
        }

        private async void ViewPdf(MovimentoDTO? movimento)
        {
            if (movimento == null)
                return;

            movimento = await GetMovimento(movimento);
            DialogHelper.Relatorio(new RelatorioInfo()
            {
                Entidade = EntidadeRelatorio.NFe,
                Padrao = true,
                FormatoRelatorio = FormatoRelatorio.Pdf,
                Tipo = TipoRelatorio.Entidade,
                Entity = movimento
            });
        }

        /// <summary>
        /// Replaces Errors with a new collection instead of clearing the old one. IsInvalid and
        /// MovimentoInvalid flag the movement that failed validation.
        /// </summary>
        private void Invalidate(string movimento, List<string> errors)
        {
            IsInvalid = true;
            MovimentoInvalid = movimento;
            var list = new ObservableCollection<string>();
            foreach (var item in errors)
                list.Add(item);
            Errors = list;
        }

        /// <summary>
        /// Every search drops all check marks across pages because _dic is cleared. It also returns
        /// to page 1 unless an action set _keepCurrentPage.
        /// </summary>
        public override async void Search()
        {
            _dic?.Clear();

            if (!_keepCurrentPage)
                CurrentPage = 1;

            _keepCurrentPage = false;
            await SearchNfe();
            // Applies the same call the constructor uses to the new collection that SearchNfe
            // assigned.
            Items?.FillItems(15);
        }

        private SearchNfeInfo GetSearchNfeInfo()
        {
            // Tri-state filter: null means both, true means authorized only, false means rejected
            // only. When both boxes are ticked Rejeitadas wins, e.g. Autorizadas=true and
            // Rejeitadas=true give false.
            bool? autorizada = null;

            if (Autorizadas)
                autorizada = true;

            if (Rejeitadas)
                autorizada = false;

            // Shared by the grid, Export and SelectTodos, which copies it and overrides Page.
            // Pages hold 50 rows in descending order, and a natureza operação with an empty Guid
            // is sent as no filter.
            return new SearchNfeInfo()
            {
                Chave = Chave,
                Codigo = Codigo,
                DataEmissaoInicio = DataEmissaoInicio,
                DataEmissaoFinal = DataEmissaoFinal,
                DataMovimentoInicio = DataMovimentoInicio,
                DataMovimentoFinal = DataMovimentoFinal,
                EmitenteDestinatario = EmitenteDestinatario?.Id,
                IdNaturezaOperacao = NaturezaOperacao?.Id == Guid.Empty ? null : NaturezaOperacao?.Id,
                IdProduto = Produto?.Id,
                SituacaoMovimento = situacaoMovimento,
                NaturezaMovimento = NaturezaMovimento == null ? null : NaturezaMovimento.GetEnumFromDescription<NaturezaMovimento>(),
                Numero = Numero,
                Autorizada = autorizada,
                Page = CurrentPage,
                Take = 50,
                OrderBy = OrderBy.Descending
            };
        }

        private async Task SearchNfe()
        {
            var result = await GetItems();
            if (result.ProccessResult())
            {
                var search = result.Value;
                // Handlers are attached to rows before they go into Items, so checks made on them
                // reach _dic.
                search?.Items?.ForEach(x => { x.Checked += Checked; });
                PageCount = search.PageCount;
                Items = new ObservableCollection<MovimentoDTO>(search?.Items ?? []);
            }
        }

        /// <summary>
        /// Unchecking clears marks on the visible rows only, with _dic already emptied. Checking
        /// walks every page: the current page is marked in place, and each other page is fetched
        /// with the same filter and its rows are checked through CheckAllItem. Example: PageCount 3
        /// and CurrentPage 2 fetch pages 1 and 3 and mark page 2 locally.
        /// </summary>
        private async void SelectTodos(bool selectTodos)
        {
            _dic?.Clear();

            if (!selectTodos)
            {
                foreach (var item in Items ?? [])
                    item.IsChecked = false;

                return;
            }

            for (int i = 1; i <= PageCount; i++)
            {
                if (i == CurrentPage)
                    foreach (var item in Items ?? [])
                        item.IsChecked = true;
                else
                {
                    var search = GetSearchNfeInfo();
                    search.Page = i;
                    // Set before the await and read by CheckAllItem when the rows below are
                    // checked. Because the loop awaits each page in turn, the key still equals i
                    // at that point.
                    _currentPageAll = i;
                    var result = await ApiHandler.MovimentoController().SearchNfe(search);

                    if (result.ProccessResult())
                        foreach (var item in result.Value.Items ?? [])
                        {
                            item.Checked += CheckAllItem;
                            item.IsChecked = true;
                        }
                }
            }
        }

        /// <summary>
        /// Subscribes Checked on every returned row, so rows loaded through this fetch report check
        /// changes to _dic.
        /// </summary>
        protected override async Task<Result<SearchedInfo<MovimentoDTO>>> GetItems()
        {
            var result = await ApiHandler.MovimentoController().SearchNfe(GetSearchNfeInfo());

            if (result.IsSuccess)
                foreach (var item in result.Value.Items ?? [])
                    item.Checked += Checked;

            return result;
        }

        /// <summary>
        /// After the base class changes page, re-marks the rows recorded in _dic for the new page,
        /// matching by Id rather than by reference.
        /// </summary>
        protected override async Task NavigatePage(int page)
        {
            await base.NavigatePage(page);

            foreach (var item in Items.Where(x => !x.Filler))
                if (_dic?.Keys.Contains(CurrentPage) ?? false)
                    if (_dic[CurrentPage].Any(x => x.Id == item.Id))
                        item.SetCheckedNonInvoke(true);
        }

        /// <summary>
        /// Files a row checked during SelectTodos under _currentPageAll. Unchecking is not handled
        /// here, and the highlighted row is left unchanged.
        /// </summary>
        private void CheckAllItem(EntityDTO? item, bool value)
        {
            if (value && item != null)
            {
                if (!_dic.Keys.Contains(_currentPageAll))
                    _dic.Add(_currentPageAll, []);

                if (!_dic[_currentPageAll].Any(x => x.Id == ((MovimentoDTO)item).Id))
                    _dic[_currentPageAll].Add((MovimentoDTO)item);
            }
        }

        /// <summary>
        /// Handles checks on rows of the visible page. A check adds the row to _dic under
        /// CurrentPage once and makes it the single highlighted row and SelectedNfe; an uncheck
        /// removes it by Id. Afterwards the send label and the commands' CanExecute state are
        /// refreshed.
        /// </summary>
        private void Checked(EntityDTO? entity, bool value)
        {
            if (value && entity != null)
            {
                if (!_dic.Keys.Contains(CurrentPage))
                    _dic.Add(CurrentPage, []);

                if (!_dic[CurrentPage].Any(x => x.Id == ((MovimentoDTO)entity).Id))
                    _dic[CurrentPage].Add((MovimentoDTO)entity);

                var current = Items?.Where(x => x.IsSelected && x != entity)?.FirstOrDefault();

                if (current != null)
                    current.IsSelected = false;

                entity.IsSelected = true;

                if (entity != SelectedNfe)
                    SelectedNfe = (MovimentoDTO)entity;
            }
            else if (!value && entity != null)
                if (_dic.ContainsKey(CurrentPage))
                    _dic[CurrentPage].RemoveAll(x => x.Id == ((MovimentoDTO)entity).Id);

            // The label switches only when something is checked and all of it is at 105. For
            // example, statuses 105 and 105 give Verificar Status, while 105 and 100 give Enviar
            // NF-e.
            if (MovimentosChecked.Count > 0 && MovimentosChecked.All(x => x.MovimentoFiscal?.Nfe?.Status == StatusEmProcessamento))
                BtnEnviar = "Verificar Status";
            else
                BtnEnviar = "Enviar NF-e";

            RaiseCanExecuteChanged();
        }

        #endregion Method

        #region Property

        /// <summary>
        /// Bound status answer for NFe. It is set to null before each query and to the helper's
        /// answer after it.
        /// </summary>
        public RetornoNfeStatusServico? RetornoStatusNfe
        {
            get => retornoStatusNfe;
            set
            {
                retornoStatusNfe = value;
                RaisePropertyChanged(nameof(RetornoStatusNfe));
            }
        }

        public RetornoNfeStatusServico? RetornoStatusNfce
        {
            get => retornoStatusNfce;
            set
            {
                retornoStatusNfce = value;
                RaisePropertyChanged(nameof(RetornoStatusNfce));
            }
        }

        public NaturezaOperacaoDTO? NaturezaOperacao
        {
            get => naturezaOperacao;
            set
            {
                naturezaOperacao = value;
                RaisePropertyChanged(nameof(NaturezaOperacao));
            }
        }

        public List<string> ListaTipoNatureza { get; set; }

        /// <summary>
        /// Exposes the enum as its description text for the combo box; GetSearchNfeInfo converts
        /// the text back to the enum.
        /// </summary>
        public string? NaturezaMovimento
        {
            get
            {
                if (!naturezaMovimento.HasValue)
                    return null;
                return EnumExtensions.GetDescriptionFromEnum(naturezaMovimento.Value);
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    naturezaMovimento = null;
                else
                    naturezaMovimento = EnumExtensions.GetEnumFromDescription<NaturezaMovimento>(value);
                RaisePropertyChanged(nameof(NaturezaMovimento));
            }
        }

        public ProdutoDTO? Produto
        {
            get => produto;
            set
            {
                produto = value;
                RaisePropertyChanged(nameof(Produto));
            }
        }

        public List<string> ListaSituacao { get; set; }

        /// <summary>
        /// Same text-to-enum mapping as NaturezaMovimento. The search filter reads the backing
        /// field directly.
        /// </summary>
        public string? SituacaoMovimento
        {
            get
            {
                if (!situacaoMovimento.HasValue)
                    return null;
                return EnumExtensions.GetDescriptionFromEnum(situacaoMovimento.Value);
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    situacaoMovimento = null;
                else
                    situacaoMovimento = EnumExtensions.GetEnumFromDescription<SituacaoMovimento>(value);
                RaisePropertyChanged(nameof(SituacaoMovimento));
            }
        }

        public DateTime? DataEmissaoInicio
        {
            get => dataEmissaoInicio;
            set
            {
                dataEmissaoInicio = value;
                RaisePropertyChanged(nameof(DataEmissaoInicio));
            }
        }

        public DateTime? DataEmissaoFinal
        {
            get => dataEmissaoFinal;
            set
            {
                dataEmissaoFinal = value;
                RaisePropertyChanged(nameof(DataEmissaoFinal));
            }
        }

        public DateTime? DataMovimentoInicio
        {
            get => dataMovimentoInicio;
            set
            {
                dataMovimentoInicio = value;
                RaisePropertyChanged(nameof(DataMovimentoInicio));
            }
        }

        public DateTime? DataMovimentoFinal
        {
            get => dataMovimentoFinal;
            set
            {
                dataMovimentoFinal = value;
                RaisePropertyChanged(nameof(DataMovimentoFinal));
            }
        }

        public PessoaDTO? EmitenteDestinatario
        {
            get => emitenteDestinatario;
            set
            {
                emitenteDestinatario = value;
                RaisePropertyChanged(nameof(EmitenteDestinatario));
            }
        }

        public long? Codigo
        {
            get => codigo;
            set
            {
                codigo = value;
                RaisePropertyChanged(nameof(Codigo));
            }
        }

        public string? Numero
        {
            get => numero;
            set
            {
                numero = value;
                RaisePropertyChanged(nameof(Numero));
            }
        }

        public string? Chave
        {
            get => chave;
            set
            {
                chave = value;
                RaisePropertyChanged(nameof(Chave));
            }
        }

        public string? BtnEnviar
        {
            get => btnEnviar;
            set
            {
                btnEnviar = value;
                RaisePropertyChanged(nameof(BtnEnviar));
            }
        }

        public bool Autorizadas
        {
            get => autorizadas;
            set
            {
                autorizadas = value;
                RaisePropertyChanged(nameof(Autorizadas));
            }
        }

        public bool Rejeitadas
        {
            get => rejeitadas;
            set
            {
                rejeitadas = value;
                RaisePropertyChanged(nameof(Rejeitadas));
            }
        }

        /// <summary>
        /// Raises CanExecuteChanged because RetornosCommand depends on having a highlighted row.
        /// </summary>
        public MovimentoDTO? SelectedNfe
        {
            get => selectedNfe;
            set
            {
                selectedNfe = value;
                RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(SelectedNfe));
            }
        }

        public bool IsInvalid
        {
            get => isInvalid;
            set
            {
                isInvalid = value;
                RaisePropertyChanged(nameof(IsInvalid));
            }
        }

        /// <summary>
        /// Bound list of validation messages, filled by Invalidate after a failed send.
        /// </summary>
        public ObservableCollection<string>? Errors
        {
            get => erros;
            set
            {
                erros = value;
                RaisePropertyChanged(nameof(Errors));
            }
        }

        public string? MovimentoInvalid
        {
            get => movimentoInvalid;
            set
            {
                movimentoInvalid = value;
                RaisePropertyChanged(nameof(MovimentoInvalid));
            }
        }

        #endregion Property
    }
}
