/*
 * Drives a paged list of recipient manifestation records: it searches the server through the
 * manifestation controller, keeps at most one row selected, and enables the event, download and
 * movement commands from the selected row's NextAction, HasXml and Movimento. Loaded must run
 * first, because only after it finds the company's NF-e configuration does it create the
 * NfeHelper; until then every command that uses the helper returns without doing anything. Each
 * successful action sets _keepCurrentPage and calls Search, which reloads the same page and
 * reselects the row with the same key. The distribution query is allowed once per hour:
 * _ultimaConsulta gates the command, and a one-second DispatcherTimer counts _count down into
 * ConsultarDFeContent.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.DependencyInjection;
using NFe.Classes;
using NFe.Utils.NFe;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Model;
using Single.Model.Enumerations;
using Single.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using ConfiguracaoNfe = NFe.Classes.Informacoes.ConfiguracaoNfe.ConfiguracaoNfe;

namespace Single.ViewModel
{
    [Module(Modules.Movimento, SubModules.MDe)]
    public class ManifestacaoDestinatarioViewModel : BuscaBaseViewModel<ManifestacaoDestinatarioDTO>
    {
        /// <summary>
        /// Controller comes from the base class; the cast assumes it was created as a
        /// ManifestacaoDestinatarioController, and every server call here goes through it.
        /// </summary>
        private ManifestacaoDestinatarioController ManifestacaoDestinatarioController => (ManifestacaoDestinatarioController)Controller;

        /// <summary>
        /// Stays null until Loaded finds an NF-e configuration; the import, event, download and
        /// consultation commands test for null and quietly do nothing.
        /// </summary>
        private NfeHelper _nfeHelper;
        /// <summary>
        /// Time of the last distribution query, or null when a query is allowed; CanConsultaDFe
        /// reads it, and ConsultaDFe and the timer set or clear it.
        /// </summary>
        private DateTime? _ultimaConsulta;
        private DispatcherTimer _timerConsulta;
        /// <summary>
        /// One-shot flag: a caller sets it just before Search so the reload stays on the current
        /// page, and Search clears it again.
        /// </summary>
        private bool _keepCurrentPage;
        /// <summary>
        /// Seconds left in the one-hour wait between distribution queries; each timer tick takes
        /// one off, and it is reset to 3600 when it reaches zero.
        /// </summary>
        private int _count = 3600;

        public ManifestacaoDestinatarioViewModel(ISessionService session) : base(session)
        {
            AddManifestacaoDestinatarioCommand = new RelayCommand(AddManifestacaoDestinatario, CanAddManifestacaoDestinatario);
            CienciaEmissaoCommand = new RelayCommand(CienciaEmissao, CanCienciaEmissao);
            ConfirmacaoOperacaoCommand = new RelayCommand(ConfirmacaoOperacao, CanConfirmacaoOperacao);
            OperacaoNaoRealizadaCommand = new RelayCommand(OperacaoNaoRealizada, CanOperacaoNaoRealizada);
            DesconhecimentoOperacaoCommand = new RelayCommand(DesconhecimentoOperacao, CanDesconhecimentoOperacao);
            DownloadXmlCommand = new RelayCommand(DownloadXml, CanDownloadXml);
            SelectManifestacaoCommand = new RelayCommand<ManifestacaoDestinatarioDTO>(SelectManifestacao);
            ImportXmlCommand = new RelayCommand(ImportXml);
            GerarMovimentoCommand = new RelayCommand(GerarMovimento, CanGerarMovimento);
            RemoveManifestacaoCommand = new RelayCommand<ManifestacaoDestinatarioDTO>(RemoveManifestacao);
            ConsultaDFeCommand = new RelayCommand(ConsultaDFe, CanConsultaDFe);
            ViewXmlCommand = new RelayCommand<ManifestacaoDestinatarioDTO>(ViewXml);
            ViewPdfCommand = new RelayCommand<ManifestacaoDestinatarioDTO>(ViewPdf);
            EditCommand = new SingleRelayCommand(Edit);
            // The one-second interval matches _count being measured in seconds, so the label drops
            // by one second per tick.
            _timerConsulta = new DispatcherTimer();
            _timerConsulta.Interval = new TimeSpan(0, 0, 1);
            _timerConsulta.Tick += TimerConsulta_Tick;
            // The month filter starts with the last day of the current month; GetSearchInfo only
            // sends it when Periodo is true.
            Meses = new ObservableCollection<DateTime?>() { DateTime.Today.GetLastDayOfMonth() };
            Items = [];
            Items.FillItems(15);
        }
        /// <summary>
        /// Resets the key filter and empties the month list in place rather than replacing the
        /// collection.
        /// </summary>
        protected override void Clean()
        {
            Meses?.Clear();
            Chave = null;
        }

        private string chaveAdd;
        public string ChaveAdd
        {
            get { return chaveAdd; }
            set
            {
                chaveAdd = value;
                RaisePropertyChanged(nameof(ChaveAdd));
                // The add command is enabled only by a 44-character key, so it has to be
                // re-evaluated whenever the text changes.
                AddManifestacaoDestinatarioCommand?.NotifyCanExecuteChanged();
            }
        }

        private ManifestacaoDestinatarioDTO selectedManifestacao;
        public ManifestacaoDestinatarioDTO SelectedManifestacao
        {
            get { return selectedManifestacao; }
            set
            {
                selectedManifestacao = value;
                RaisePropertyChanged(nameof(SelectedManifestacao));
                // Every selection change re-evaluates the six commands that depend on the selected
                // row.
                RaiseCanExecuteChanged();
            }
        }

        public new SingleRelayCommand EditCommand { get; set; }

        public new SingleRelayCommand DeleteCommand { get; set; }
        public new SingleRelayCommand NewCommand { get; set; }
        public RelayCommand AddManifestacaoDestinatarioCommand { get; set; }
        public RelayCommand CienciaEmissaoCommand { get; set; }
        public RelayCommand ConfirmacaoOperacaoCommand { get; set; }
        public RelayCommand OperacaoNaoRealizadaCommand { get; set; }
        public RelayCommand DesconhecimentoOperacaoCommand { get; set; }
        public RelayCommand DownloadXmlCommand { get; set; }
        public RelayCommand<ManifestacaoDestinatarioDTO> SelectManifestacaoCommand { get; set; }
        public RelayCommand ImportXmlCommand { get; set; }
        public RelayCommand GerarMovimentoCommand { get; set; }
        public RelayCommand<ManifestacaoDestinatarioDTO> RemoveManifestacaoCommand { get; set; }
        public RelayCommand ConsultaDFeCommand { get; set; }
        public RelayCommand ProccessRetornoDistDFeCommand { get; set; }
        public RelayCommand<ManifestacaoDestinatarioDTO> ViewXmlCommand { get; set; }
        public RelayCommand<ManifestacaoDestinatarioDTO> ViewPdfCommand { get; set; }
        /// <summary>
        /// Loads in order: NF-e configuration, then the last query time, then the helper, then the
        /// first search. When no configuration exists it stops early, so _nfeHelper stays null and
        /// no search runs.
        /// </summary>
        protected async override void Loaded()
        {
            var ret = await ApiHandler.ConfiguracaoNfeController().GetByEmpresa();
            if (ret.Value == null)
            {
                Notification("Configuração da NF-e não definida", NotificationMsg.NotificationType.Error);
                return;
            }
            ConsultarDFeContent = "Consultar Todas";
            var ult = await ManifestacaoDestinatarioController.UltimaConsulta();
            // This branch runs when the configuration result passes ProccessResult; it then uses
            // the value returned by UltimaConsulta.
            if (this.ProccessResult(ret))
            {
                _ultimaConsulta = ult.Value;
                if (_ultimaConsulta is not null)
                {
                    var diferenca = _ultimaConsulta.Value - DateTime.Now;
                    // The difference is usually negative because the last query lies in the past,
                    // so its absolute value is the time elapsed. Example: a query 600 s ago gives
                    // 3600 - 600 = 3000, and the timer resumes with 50:00 left; after more than
                    // 3600 s, _count stays at 3600 and no timer starts.
                    _count = Math.Abs(diferenca.TotalSeconds) > 3600 ? 3600 : 3600 - Math.Abs((int)diferenca.TotalSeconds);
                    if (_count < 3600)
                    {
                        _timerConsulta?.Start();
                    }
                }
                // Re-evaluates the query command now that _ultimaConsulta may hold a recent time.
                ConsultaDFeCommand?.NotifyCanExecuteChanged();
            }
            _nfeHelper = new NfeHelper(Session);
            Search();
        }
        protected override void Export()
        {
            DialogHelper.Relatorio(new RelatorioInfo()
            {
                ISearchInfo = GetSearchInfo(),
                Entidade = EntidadeRelatorio.ManifestacaoDestinatario,
                Tipo = TipoRelatorio.Listagem,
            });
        }

        private string chave;
        public string Chave
        {
            get { return chave; }
            set
            {
                chave = value;
                RaisePropertyChanged(nameof(Chave));
            }
        }

        private string numero;
        public string Numero
        {
            get { return numero; }
            set
            {
                numero = value;
                RaisePropertyChanged(nameof(Numero));
            }
        }

        private bool periodo;
        public bool Periodo
        {
            get { return periodo; }
            set
            {
                periodo = value;
                RaisePropertyChanged(nameof(Periodo));
            }
        }

        /// <summary>
        /// Unless a caller set _keepCurrentPage, any new search goes back to page 1. The selected
        /// row's key is saved and the selection cleared before the request, and a row with the same
        /// key is selected again in the new list if one is there.
        /// </summary>
        public override async void Search()
        {
            if (!_keepCurrentPage)
            {
                CurrentPage = 1;
            }
            _keepCurrentPage = false;
            var info = GetSearchInfo();
            var selectedChave = string.Empty;
            if (SelectedManifestacao is not null)
            {
                selectedChave = SelectedManifestacao?.Chave;
                SelectedManifestacao = null;
            }
            var ret = await ManifestacaoDestinatarioController.Search(info);
            if (this.ProccessResult(ret))
            {
                var result = ret.Value;
                this.PageCount = result.PageCount;
                // Subscribes to each row's Checked event so that ticking a row in the grid goes
                // through the single-selection logic in Checked.
                result.Items?.ForEach(x => x.Checked += Checked);
                var items = new ObservableCollection<ManifestacaoDestinatarioDTO>();
                foreach (var item in result.Items ?? [])
                {
                    items.Add(item);
                }
                // A new collection replaces Items rather than updating the old one in place.
                Items = items;
                if (!string.IsNullOrWhiteSpace(selectedChave))
                {
                    var item = Items?.Where(x => x.Chave == selectedChave).FirstOrDefault();
                    if (item is not null)
                    {
                        // Goes through SelectManifestacao so the restored row is flagged as
                        // selected and checked as well as stored in SelectedManifestacao.
                        SelectManifestacao(item);
                    }
                }
                Items.FillItems(15);
            }
        }

        /// <summary>
        /// Builds the filter from the bound properties with a page size of 30 in descending order.
        /// </summary>
        protected override SearchManifestacaoDestinatarioInfo GetSearchInfo()
        {
            var info = new SearchManifestacaoDestinatarioInfo()
            {
                Chave = Chave,
                SemMovimento = SemMovimento,
                Numero = Numero,
                Meses = Meses?.ToList(),
                Page = CurrentPage,
                Take = 30,
                OrderBy = OrderBy.Descending,
                Periodo = Periodo,
            };
            // With Periodo off, the search carries no months at all, even when months are listed
            // on screen.
            if (!Periodo)
            {
                info.Meses?.Clear();
            }
            return info;
        }

        /// <summary>
        /// Opens the movement linked to the selected row, fetched again by Id; rows with no
        /// Movimento do nothing.
        /// </summary>
        protected async override void Edit()
        {
            if (SelectedManifestacao is not null && SelectedManifestacao.Movimento is not null)
            {
                var result = await ApiHandler.MovimentoController().Get(SelectedManifestacao.Movimento.Id);
                if (!ProccessResult(result))
                    return;
                DialogHelper.CadastroDialog(result.Value);
                return;
            }
        }
        /// <summary>
        /// Keeps at most one row checked. Checking a row unchecks the first other checked row and
        /// makes the checked row the selection; unchecking clears the selection.
        /// </summary>
        private void Checked(EntityDTO entity, bool value)
        {
            if (value)
            {
                var data = Items?.Where(x => x.IsChecked && x != entity).FirstOrDefault();
                if (data is not null)
                {
                    (data).IsChecked = false;
                }
                entity.IsSelected = true;
                // Skips the setter when the row is already selected, so the commands are not
                // refreshed twice.
                if (entity != SelectedManifestacao)
                {
                    SelectedManifestacao = (ManifestacaoDestinatarioDTO)entity;
                }
                return;
            }

            entity.IsSelected = false;
            SelectedManifestacao = null;
        }

        /// <summary>
        /// Opens the report dialog showing this single record's XML; a null argument is ignored.
        /// </summary>
        private void ViewXml(ManifestacaoDestinatarioDTO manifestacao)
        {
            if (manifestacao is null)
            {
                return;
            }
            DialogHelper.Relatorio(new RelatorioInfo()
            {
                Entidade = EntidadeRelatorio.ManifestacaoDestinatario,
                FormatoRelatorio = FormatoRelatorio.Xml,
                Tipo = TipoRelatorio.Entidade,
                Entity = manifestacao
            });
        }

        /// <summary>
        /// Same report dialog as ViewXml, but in PDF format.
        /// </summary>
        private void ViewPdf(ManifestacaoDestinatarioDTO manifestacao)
        {
            if (manifestacao is null)
            {
                return;
            }
            DialogHelper.Relatorio(new RelatorioInfo()
            {
                Entidade = EntidadeRelatorio.ManifestacaoDestinatario,
                FormatoRelatorio = FormatoRelatorio.Pdf,
                Tipo = TipoRelatorio.Entidade,
                Entity = manifestacao
            });
        }

        private void SelectManifestacao(ManifestacaoDestinatarioDTO manifestacao)
        {
            // Filler rows cannot be selected.
            if (manifestacao is null || manifestacao.Filler)
            {
                return;
            }
            // Only the first row flagged IsSelected is cleared, before both flags are set on the
            // new row.
            var entity = Items?.Where(x => x.IsSelected).FirstOrDefault();
            if (entity is not null)
            {
                entity.IsSelected = false;
                entity.IsChecked = false;
            }
            manifestacao.IsSelected = true;
            manifestacao.IsChecked = true;
            SelectedManifestacao = manifestacao;
        }

        /// <summary>
        /// Reads a chosen XML file through the helper, saves the result to the server, and reloads
        /// on the current page. Cancelling the file dialog or any failed step stops the chain.
        /// </summary>
        private async void ImportXml()
        {
            if (_nfeHelper is null)
            {
                return;
            }
            var file = DialogHelper.File(DialogHelper.FilterFile.Xml);
            if (string.IsNullOrWhiteSpace(file))
            {
                return;
            }
            var ret = _nfeHelper.ImportarXmlManifestacao(file);
            if (this.ProccessResult(ret))
            {
                var ret2 = await ManifestacaoDestinatarioController.Save(ret.Value, false);
                if (this.ProccessResult(ret2))
                {
                    _keepCurrentPage = true;
                    Search();
                }
            }
        }

        private async void AddManifestacaoDestinatario()
        {
            // A NF-e access key has 44 characters; any other length is ignored, which matches
            // CanAddManifestacaoDestinatario.
            if (string.IsNullOrWhiteSpace(ChaveAdd) || ChaveAdd?.Length != 44)
            {
                return;
            }
            var manifestacaoDestinatario = new ManifestacaoDestinatarioDTO()
            {
                Chave = ChaveAdd,
                DataEmissao = ChaveAdd.GetDataEmissaoNfeFromChave()
            };
            // Looks the key up first: if a record with this key already exists, nothing is saved
            // and no message is shown.
            var ret = await ManifestacaoDestinatarioController.Search(new SearchManifestacaoDestinatarioInfo() { Chave = ChaveAdd });
            if (this.ProccessResult(ret))
            {
                if (ret.Value.Items?.Count > 0)
                {
                    return;
                }
                var ret2 = await ManifestacaoDestinatarioController.Save(manifestacaoDestinatario, false);
                if (this.ProccessResult(ret2, ret2.Error?.Description))
                {
                    manifestacaoDestinatario = ret2.Value;
                    ChaveAdd = string.Empty;
                    _keepCurrentPage = true;
                    // The saved record is selected before Search so that Search saves its key and
                    // selects the reloaded row again.
                    SelectedManifestacao = manifestacaoDestinatario;
                    Search();
                }
            }
        }

        private bool CanAddManifestacaoDestinatario()
        {
            return ChaveAdd?.Length == 44;
        }

        private async void CienciaEmissao()
        {
            if (_nfeHelper is null)
            {
                return;
            }
            // Sends the event for the selected row's key, then reloads on the same page so the
            // row's new state and NextAction show.
            var ret = await _nfeHelper.ManifestacaoDestinatario(TipoEventoNfe.CienciaEmissao, SelectedManifestacao?.Chave);
            if (this.ProccessResult(ret))
            {
                _keepCurrentPage = true;
                Search();
            }
        }
        private bool CanCienciaEmissao()
        {
            // Only allowed when NextAction is 1.
            return SelectedManifestacao is not null && SelectedManifestacao.NextAction == 1;
        }

        private async void ConfirmacaoOperacao()
        {
            if (_nfeHelper is null)
            {
                return;
            }
            var ret = await _nfeHelper.ManifestacaoDestinatario(TipoEventoNfe.ConfirmacaoDaOperacao, SelectedManifestacao?.Chave);
            if (this.ProccessResult(ret))
            {
                _keepCurrentPage = true;
                Search();
            }
        }

        private bool CanConfirmacaoOperacao()
        {
            // Allowed when NextAction is 1 or 2.
            return SelectedManifestacao is not null && (SelectedManifestacao.NextAction == 1 || SelectedManifestacao.NextAction == 2);
        }

        private async void OperacaoNaoRealizada()
        {
            // The justification is asked for before the helper is checked; an empty or cancelled
            // justification stops here.
            var justificativa = DialogHelper.Justificativa(OperacaoJustificativa.OperacaoNaoRealizada);
            if (string.IsNullOrWhiteSpace(justificativa))
            {
                return;
            }
            if (_nfeHelper is null)
            {
                return;
            }
            var ret = await _nfeHelper.ManifestacaoDestinatario(TipoEventoNfe.OperacaoNaoRealizada, SelectedManifestacao?.Chave, justificativa);
            if (this.ProccessResult(ret))
            {
                _keepCurrentPage = true;
                Search();
            }
        }

        private bool CanOperacaoNaoRealizada()
        {
            // Allowed for any positive NextAction.
            return SelectedManifestacao is not null && SelectedManifestacao.NextAction > 0;
        }

        private async void DesconhecimentoOperacao()
        {
            // Asks for confirmation before the helper check; answering no stops here.
            if (!DialogHelper.YesOrNo("Deseja mesmo desconhecer esta operação"))
            {
                return;
            }
            if (_nfeHelper is null)
            {
                return;
            }
            var ret = await _nfeHelper.ManifestacaoDestinatario(TipoEventoNfe.Desconhecimento, SelectedManifestacao?.Chave);
            if (this.ProccessResult(ret))
            {
                _keepCurrentPage = true;
                Search();
            }
        }

        private bool CanDesconhecimentoOperacao()
        {
            // Allowed only while no movement is linked and NextAction is not -2.
            return SelectedManifestacao is not null && SelectedManifestacao.Movimento is null && SelectedManifestacao.NextAction != -2;
        }

        private async void DownloadXml()
        {
            if (_nfeHelper is null || SelectedManifestacao is null)
            {
                return;
            }
            var ret = await _nfeHelper.DownloadXML(SelectedManifestacao, SelectedManifestacao.Chave);
            if (this.ProccessResult(ret))
            {
                _keepCurrentPage = true;
                Search();
            }
        }

        private bool CanDownloadXml()
        {
            // Requires NextAction 3 and no XML stored yet.
            return SelectedManifestacao is not null && !SelectedManifestacao.HasXml && SelectedManifestacao.NextAction == 3;
        }

        /// <summary>
        /// Lists exactly the commands whose CanExecute reads SelectedManifestacao; the add and
        /// query commands depend on other state and are refreshed elsewhere.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            CienciaEmissaoCommand?.NotifyCanExecuteChanged();
            ConfirmacaoOperacaoCommand?.NotifyCanExecuteChanged();
            OperacaoNaoRealizadaCommand?.NotifyCanExecuteChanged();
            DesconhecimentoOperacaoCommand?.NotifyCanExecuteChanged();
            DownloadXmlCommand?.NotifyCanExecuteChanged();
            GerarMovimentoCommand?.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Fetches the full record by Id, parses its stored XML text into an NFe object, and sends
        /// it with the record's Nfe and the manifestation Id through WeakReferenceMessenger;
        /// whatever handles ImportarXmlNfeMsg builds the movement.
        /// </summary>
        private async void GerarMovimento()
        {
            if (SelectedManifestacao is null)
            {
                return;
            }
            var ret = await ManifestacaoDestinatarioController.Get(SelectedManifestacao.Id);
            if (this.ProccessResult(ret))
            {
                // Records without XML, or whose XML has no Nfe, are skipped without any message.
                if (ret.Value.Xml is null || ret.Value.Xml.Nfe is null)
                {
                    return;
                }
                var nfe = new NFe.Classes.NFe();
                nfe = nfe.CarregarDeXmlString(ret.Value.Xml.Xml);
                WeakReferenceMessenger.Default.Send(new ImportarXmlNfeMsg(nfe, ret.Value.Xml.Nfe, SelectedManifestacao.Id));
            }
        }

        private bool CanGerarMovimento()
        {
            // Needs stored XML and no movement yet, so a record yields at most one movement.
            return SelectedManifestacao is not null && SelectedManifestacao.HasXml && SelectedManifestacao.Movimento is null;
        }

        /// <summary>
        /// Deletes after confirmation, then searches without _keepCurrentPage, so the list goes
        /// back to page 1.
        /// </summary>
        private async void RemoveManifestacao(ManifestacaoDestinatarioDTO manifestacaoDestinatario)
        {
            if (manifestacaoDestinatario is null)
            {
                return;
            }
            if (DialogHelper.YesOrNo("Deseja realmente excluir essa manifestação?"))
            {
                var ret = await ManifestacaoDestinatarioController.Delete(manifestacaoDestinatario.Id);
                if (this.ProccessResult(ret))
                {
                    Search();
                }
            }
        }

        private async void ConsultaDFe()
        {
            if (_nfeHelper is null)
            {
                return;
            }
            // The timestamp is set and the command refreshed before awaiting, so a second click is
            // refused while the request runs. The countdown starts only after a reply from SEFAZ with
            // documents or without; any other failure makes the command available again.
            _ultimaConsulta = DateTime.Now;
            ConsultaDFeCommand?.NotifyCanExecuteChanged();
            // The last NSU held by the server is turned into a string and used as the starting
            // point of the distribution request.
            var ret = await ManifestacaoDestinatarioController.UltNSU();
            if (this.ProccessResult(ret))
            {
                var ret2 = await _nfeHelper.NfeDistDFeInteresse($"{ret.Value}");
                if (this.ProccessResult(ret2))
                {
                    Notification(ret2.Value.xMotivo ?? "", NotificationMsg.NotificationType.None);
                    _timerConsulta?.Start();
                    return;
                }
                // "No document found" (137) asks for the same hour's wait as a reply with documents.
                if (ret2.Error.Code == 137)
                {
                    _timerConsulta?.Start();
                    return;
                }
            }
            // Reached when the NSU request fails, or when the distribution query fails with any
            // code other than 137.
            _ultimaConsulta = null;
            ConsultaDFeCommand?.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Null timestamp means allowed; otherwise one hour must have passed. Example: a query at
        /// 10:00 keeps the command disabled at 10:59 and enables it at 11:00.
        /// </summary>
        private bool CanConsultaDFe()
        {
            return _ultimaConsulta is not null ? _ultimaConsulta is not null ? (DateTime.Now - _ultimaConsulta.Value).TotalHours >= 1 : false : true;
        }

        private bool semMovimento;
        public bool SemMovimento
        {
            get { return semMovimento; }
            set
            {
                semMovimento = value;
                RaisePropertyChanged(nameof(SemMovimento));
            }
        }

        private ObservableCollection<DateTime?> meses;
        public ObservableCollection<DateTime?> Meses
        {
            get { return meses; }
            set
            {
                meses = value;
                RaisePropertyChanged(nameof(Meses));
            }
        }

        /// <summary>
        /// Runs once a second while the wait is active. _count is reduced before formatting, so the
        /// first tick after 3600 shows 59:59 and the label never shows a full hour.
        /// </summary>
        private void TimerConsulta_Tick(object sender, EventArgs e)
        {
            _count--;
            var time = TimeSpan.FromSeconds(_count);
            ConsultarDFeContent = time.ToString(@"mm\:ss");
            // At zero the timer stops and resets, the label reads Consultar, and clearing
            // _ultimaConsulta makes CanConsultaDFe true again straight away.
            if (_count == 0)
            {
                _timerConsulta?.Stop();
                _count = 3600;
                ConsultarDFeContent = "Consultar";
                _ultimaConsulta = null;
                ConsultaDFeCommand?.NotifyCanExecuteChanged();
            }
        }

        private string consultarDFeContent;
        public string ConsultarDFeContent
        {
            get { return consultarDFeContent; }
            set
            {
                consultarDFeContent = value;
                RaisePropertyChanged(nameof(ConsultarDFeContent));
            }
        }
    }
}
