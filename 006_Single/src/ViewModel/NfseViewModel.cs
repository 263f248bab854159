/*
 * Lists services with their NFS-e data page by page, lets the user check rows across pages, and
 * drives sending RPS batches, querying batch status, substituting and cancelling NFS-e through
 * NfseHelper and the API handler. Loaded reads the company's NFS-e configuration and the lookup
 * lists, then runs Search, which rebuilds Items from the paged API result and hooks each item's
 * Checked event so checked rows are recorded per page in _dic. ServicosChecked flattens _dic, and
 * it is what the CanExecute predicates and most actions work on. Sending takes two steps:
 * SendingRps, SendindRps or SubstituirNfse fill LoteServicos and set Sending, then EnviarLoteRps
 * submits it, possibly after a detour through the intermediary panel and SaveIntermediario. Long
 * calls are wrapped in Lock(true) and Lock(false) messages.
 */
using ApiClient;
using ApiClient.Exceptions;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.ModelView;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Transactions;
using System.Windows.Data;

namespace Single.ViewModel
{
    [Module(Dominio.Enumerations.Modules.Servicos, SubModules.NFSe)]
    public class NfseViewModel : BuscaBaseViewModel<ServicoDTO>
    {
        /// <summary>
        /// Created only at the end of a Loaded run that passed the configuration and municipal
        /// registration checks; until then it is null, and ConsultarLoteRps returns early.
        /// </summary>
        private Helper.NfseHelper _nfseHelper;
        /// <summary>
        /// Company NFS-e configuration. Loaded reads it, and SetSendingLists and SendindRps read it
        /// again, so each new batch uses the current aliquota and retention clients. CanSendLoteRps
        /// requires it to be non-null.
        /// </summary>
        private ConfiguracaoNfseDTO? _configuracaoNfse;
        /// <summary>
        /// Checked services keyed by page number. Checked and CheckAllItem add entries without
        /// duplicating an Id, and Checked removes them on uncheck. Search and SelectTodos clear it.
        /// Example: checking rows with Id a and b on page 2 gives {2: [a, b]}.
        /// </summary>
        private Dictionary<int, List<ServicoDTO>> _dic;
        /// <summary>
        /// One-shot flag. When true, the next Search keeps CurrentPage instead of going back to
        /// page 1, and Search sets it back to false right away.
        /// </summary>
        private bool _keepCurrentPage;
        /// <summary>
        /// Page that SelectTodos is fetching at the moment. CheckAllItem uses it as the _dic key,
        /// because those items do not belong to CurrentPage.
        /// </summary>
        private int _currentPageAll;

        /// <summary>
        /// Builds the description lists for the combo boxes and wires the commands. Only the four
        /// commands built with a CanExecute predicate are re-evaluated, through
        /// RaiseCanExecuteChanged.
        /// </summary>
        public NfseViewModel(ISessionService session) : base(session)
        {
            ListaStatus = EnumExtensions.GetEnumListDescriptions<StatusNfse>(typeof(StatusNfse));
            // The empty first entry lets the user clear the status filter: the StatusNfse setter
            // maps a blank string to null, and GetSearchInfo then sends no status.
            ListaStatus.Insert(0, string.Empty);
            ListaIssRetido = EnumExtensions.GetEnumListDescriptions<IssRetido>(typeof(IssRetido));
            ListaExigibilidadeIss = EnumExtensions.GetEnumListDescriptions<ExigibilidadeIss>(typeof(ExigibilidadeIss));
            ListaResponsavelRetencao = EnumExtensions.GetEnumListDescriptions<ResponsavelRetencao>(typeof(ResponsavelRetencao));
            SelectNfseCommand = new RelayCommand<ServicoDTO>(SelectNfse);
            SelectTodosCommand = new RelayCommand<bool>(SelectTodos);
            SendingRpsCommand = new RelayCommand(SendingRps, CanSendLoteRps);
            SendingCommand = new RelayCommand<ServicoDTO>(SendindRps);
            AplicarRpsCommand = new RelayCommand(AplicarRps);
            EnviarLoteRpsCommand = new RelayCommand(EnviarLoteRps);
            ConsultarLoteRpsCommand = new RelayCommand(ConsultarLoteRps, CanConsultarLoteRps);
            RemoveRpsCommand = new RelayCommand<ServicoDTO>(RemoveRps);
            OpenConfiguracaoNfseCommand = new RelayCommand(OpenConfiguracaoNfse);
            ViewXmlCommand = new RelayCommand<ServicoDTO>(ViewXml);
            ViewPdfCommand = new RelayCommand<ServicoDTO>(ViewPdf);
            ConsultarLoteCommand = new RelayCommand<ServicoDTO>(ConsultarLoteRps);
            ConsultarLotesRpsCommand = new RelayCommand(ConsultarLotesRps);
            SaveIntermediarioCommand = new RelayCommand(SaveIntermediario);
            SubstituirNfseCommand = new RelayCommand(SubstituirNfse, CanSubstituirNfse);
            CancelarNfseCommand = new RelayCommand(CancelarNfse, CanCancelarNfse);
            RetornosCommand = new RelayCommand(Retornos);
            EditCommand = new SingleRelayCommand(Edit);
            Items = new ObservableCollection<ServicoDTO>();
            Items.FillItems();
            RetornoSubstituicaoCancelamentoNfse = new ObservableCollection<RetornoSubstituicaoCancelamentoNfse>();
            _dic = new Dictionary<int, List<ServicoDTO>>();
        }

        /// <summary>
        /// Stops with an error notification if there is no configuration or the company has no
        /// municipal registration. In that case _nfseHelper stays null and no Search runs.
        /// Otherwise it fills the CNAE and activity lists, creates the helper, loads the service
        /// natures and client groups, and searches. It is async void, so callers such as
        /// OpenConfiguracaoNfse do not wait for it.
        /// </summary>
        protected override async void Loaded()
        {
            var configResult = await ApiHandler.ConfiguracaoNfseController().GetByEmpresa();
            _configuracaoNfse = configResult.Value;
            if (_configuracaoNfse == null)
            {
                Notification("Configuração da NFS-e não definida", NotificationMsg.NotificationType.Error);
                return;
            }

            if (string.IsNullOrWhiteSpace(Session.Empresa?.InscricaoMunicipal))
            {
                Notification("Informe a inscrição municipal da Empresa", NotificationMsg.NotificationType.Error);
                return;
            }

            var cnaes = new ObservableCollection<CnaeDTO>();
            // Descending order on Padrao puts default entries first (true sorts after false), so
            // the FirstOrDefault calls elsewhere pick the default CNAE. A null list becomes an
            // empty collection.
            foreach (var cnae in _configuracaoNfse.Cnaes?.OrderByDescending(x => x.Padrao).ToList() ?? new List<CnaeDTO>())
                cnaes.Add(cnae);
            Cnaes = cnaes;
            var atividades = new ObservableCollection<AtividadeMunicipioDTO>();
            // Same ordering for municipal activities, so ItensServico.FirstOrDefault() gives the
            // default activity when one is flagged.
            foreach (var atividade in _configuracaoNfse.AtividadesMunicipio?.OrderByDescending(x => x.Padrao).ToList() ?? new List<AtividadeMunicipioDTO>())
                atividades.Add(atividade);
            ItensServico = atividades;
            _nfseHelper = new Helper.NfseHelper(Session);

            // Requests natures of every status and keeps only the Fiscal ones. The blank DTO
            // inserted first stands for "no filter": GetSearchInfo sends null when the selected
            // nature's Id is Guid.Empty.
            var naturezaResult = await ApiHandler.NaturezaServicoController().Search<SearchInfo>(new SearchInfo() { Status = SearchEntityStatus.Todos });
            // If either lookup call fails, the matching collection keeps its previous value and
            // loading goes on to the next step.
            if (naturezaResult.ProccessResult())
            {
                var result = naturezaResult.Value;
                NaturezasServico = new ObservableCollection<NaturezaServicoDTO>(result.Items.Where(x => x.Fiscal));
                NaturezasServico.Insert(0, new NaturezaServicoDTO());
            }

            var gruposResult = await ApiHandler.ClientesController().GetGrupos();
            if (gruposResult.ProccessResult())
            {
                var result = gruposResult.Value;
                GruposCliente = new ObservableCollection<string>(result);
                // A leading empty entry lets the user pick a blank group. GetSearchInfo passes
                // GrupoCliente through unchanged.
                GruposCliente.Insert(0, "");
            }


            RaisePropertyChanged("IsSuporteOrSuperUser");
            Search();
        }

        public SingleRelayCommand EditCommand { get; set; }
        public SingleRelayCommand DeleteCommand { get; set; }
        public SingleRelayCommand NewCommand { get; set; }
        public RelayCommand SelectClienteCommand { get; set; }
        public RelayCommand<ServicoDTO> SelectNfseCommand { get; set; }
        public RelayCommand<bool> SelectTodosCommand { get; set; }
        public RelayCommand EnviarLoteRpsCommand { get; set; }
        public RelayCommand ConsultarLoteRpsCommand { get; set; }
        public RelayCommand<ServicoDTO> ConsultarLoteCommand { get; set; }
        public RelayCommand SendingRpsCommand { get; set; }
        public RelayCommand<ServicoDTO> SendingCommand { get; set; }
        public RelayCommand AplicarRpsCommand { get; set; }
        public RelayCommand<ServicoDTO> RemoveRpsCommand { get; set; }
        public RelayCommand OpenConfiguracaoNfseCommand { get; set; }
        public RelayCommand<ServicoDTO> ViewXmlCommand { get; set; }
        public RelayCommand<ServicoDTO> ViewPdfCommand { get; set; }
        public RelayCommand SaveIntermediarioCommand { get; set; }
        public RelayCommand ConsultarLotesRpsCommand { get; set; }
        public RelayCommand SubstituirNfseCommand { get; set; }
        public RelayCommand CancelarNfseCommand { get; set; }
        public RelayCommand RetornosCommand { get; set; }
        /// <summary>
        /// Builds a new list on every read by flattening all pages in _dic and keeping the items
        /// still marked IsChecked. Changing the returned list does not change _dic. Example: _dic
        /// {1: [a], 2: [b, c]} with c unchecked gives [a, b].
        /// </summary>
        public List<ServicoDTO> ServicosChecked
        {
            get
            {
                return _dic?.Values.SelectMany(x => x).Where(x => x.IsChecked).ToList() ?? new List<ServicoDTO>();
            }
        }

        /// <summary>
        /// Opens the send panel for every checked service. SetSendingLists fills LoteServicos, then
        /// each service without an Nfse gets a default NfseDTO built from the configuration. If the
        /// service's client is in ClientesRetencao, ISS is marked retained with that client's
        /// responsible party; otherwise ISS is not retained.
        /// </summary>
        private async void SendingRps()
        {
            Sending = true;
            Substituindo = false;
            await SetSendingLists();

            // If SetSendingLists failed, LoteServicos keeps whatever it held before; when it is
            // null the loop runs over an empty collection.
            foreach (var servico in LoteServicos ?? new ObservableCollection<ServicoDTO>())
            {
                var clienteRetencao = _configuracaoNfse?.ClientesRetencao?.FirstOrDefault(x => x.Cliente?.Id == servico.Cliente?.Id);
                // An existing Nfse is left as it is, so values from an earlier attempt on the same
                // service are kept.
                if (servico.Nfse == null)
                    servico.Nfse = new NfseDTO()
                    {
                        AtividadeMunicipio = ItensServico?.FirstOrDefault(),
                        Cnae = Cnaes?.FirstOrDefault(),
                        Aliquota = _configuracaoNfse?.Aliquota ?? 0,
                        ExigibilidadeIss = _configuracaoNfse?.ExigibilidadeIss,
                        IssRetido = clienteRetencao != null ? Dominio.Enumerations.IssRetido.Retido : Dominio.Enumerations.IssRetido.NaoRetido,
                        ResponsavelRetencao = clienteRetencao?.ResponsavelRetencao,
                    };
            }

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Fetches the configuration again. On success it copies the checked services into
        /// LoteServicos and resets the batch editor: first (default) CNAE and activity, the
        /// configured aliquota, Exigivel and NaoRetido. On failure nothing in the view model
        /// changes.
        /// </summary>
        private async Task SetSendingLists()
        {
            var configResult = await ApiHandler.ConfiguracaoNfseController().GetByEmpresa();
            if (configResult.ProccessResult())
            {
                _configuracaoNfse = configResult.Value;
                LoteServicos = new ObservableCollection<ServicoDTO>(ServicosChecked);
                SelectedCnae = Cnaes.FirstOrDefault();
                SelectedItemServico = ItensServico.FirstOrDefault();
                Aliquota = _configuracaoNfse.Aliquota;
                ExigibilidadeIss = Dominio.Enumerations.ExigibilidadeIss.Exigivel.GetDescriptionFromEnum();
                IssRetido = Dominio.Enumerations.IssRetido.NaoRetido.GetDescriptionFromEnum();
                LoteServicos.FillItems();
            }
        }

        /// <summary>
        /// Enabled only when the configuration is loaded, the company has a municipal registration,
        /// and at least one service is checked. Every checked service must also be either never
        /// sent, cancelled, or have a batch query result of NaoRecebido. Example: one checked
        /// service whose query returned Autorizado disables the command.
        /// </summary>
        private bool CanSendLoteRps()
        {
            return _configuracaoNfse != null &&
                   !string.IsNullOrWhiteSpace(Session.Empresa.InscricaoMunicipal) &&
                   ServicosChecked.Count > 0 &&
                   ServicosChecked.All(x => x.Nfse?.RetornoEnvioLoteRps == null || x.Nfse.Cancelada || x.Nfse.RetornoConsultaLoteRps?.SituacaoLoteRps == SituacaoLoteRps.NaoRecebido);
        }

        /// <summary>
        /// Closes the send panel and works only on non-filler rows. If a retained service has no
        /// responsible party, it moves to the intermediary panel and returns; SaveIntermediario
        /// later calls this method again. Otherwise it sends the batch, or substitutes it when
        /// Substituindo is set, then refreshes the list on the same page.
        /// </summary>
        private async void EnviarLoteRps()
        {
            Sending = false;

            if (LoteServicos.Count(x => !x.Filler) == 0)
                return;

            if (HasPendenciaRetido())
            {
                // Every retained service in the batch gets Tomador, including those that already
                // had a responsible party. After this, HasPendenciaRetido is false, so the call
                // coming back from SaveIntermediario goes on to send.
                LoteRetido = new ObservableCollection<ServicoDTO>(LoteServicos.Where(x => !x.Filler && x.Nfse.IssRetido == Dominio.Enumerations.IssRetido.Retido));
                foreach (var servico in LoteRetido)
                    servico.Nfse.ResponsavelRetencao = ResponsavelRetencao.Tomador;

                AddingIntermediario = true;
                return;
            }

            try
            {
                Lock(true);
                // Substituindo is set only by SubstituirNfse, so a normal send from SendingRps or
                // SendindRps takes this branch.
                if (!Substituindo)
                {
                    await _nfseHelper?.EnviarLoteRps(LoteServicos.Where(x => !x.Filler).ToList());
                    Notification("Enviado com sucesso");
                }
                else
                {
                    // Cleared before the call, and again in the catch block, so the next send does
                    // not stay in substitution mode whatever the outcome.
                    Substituindo = false;
                    var retornosSubstituicao = await _nfseHelper?.SubstituirNfse(LoteServicos.Where(x => !x.Filler).ToList());
                    // The substitution returns are shown through
                    // RetornoSubstituicaoCancelamentoNfse, which also updates
                    // HasRetornoSubstituicaoCancelamentoNfse. A plain send gives only a
                    // notification.
                    RetornoSubstituicaoCancelamentoNfse = new ObservableCollection<RetornoSubstituicaoCancelamentoNfse>(retornosSubstituicao);
                }

                Lock(false);
                _keepCurrentPage = true;
                Search();
            }
            catch (Exception ex)
            {
                Substituindo = false;
                Lock(false);
                Notification("Erro ao enviar o Lote", NotificationMsg.NotificationType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Single-service version of SendingRps. The batch holds only the given service, whatever
        /// is checked. Default Nfse values are built only when the configuration fetch succeeds; on
        /// failure the panel still opens with the previous batch.
        /// </summary>
        private async void SendindRps(ServicoDTO servico)
        {
            if (servico == null)
                return;

            Sending = true;
            Substituindo = false;
            var configResult = await ApiHandler.ConfiguracaoNfseController().GetByEmpresa();
            if (configResult.ProccessResult())
            {
                _configuracaoNfse = configResult.Value;
                LoteServicos = new ObservableCollection<ServicoDTO>() { servico };
                SelectedCnae = Cnaes?.FirstOrDefault();
                SelectedItemServico = ItensServico?.FirstOrDefault();
                Aliquota = _configuracaoNfse.Aliquota;
                ExigibilidadeIss = Dominio.Enumerations.ExigibilidadeIss.Exigivel.GetDescriptionFromEnum();
                IssRetido = Dominio.Enumerations.IssRetido.NaoRetido.GetDescriptionFromEnum();
                LoteServicos.FillItems();

                var clienteRetencao = _configuracaoNfse?.ClientesRetencao?.FirstOrDefault(x => x.Cliente?.Id == servico.Cliente?.Id);
                if (servico.Nfse == null)
                    servico.Nfse = new NfseDTO()
                    {
                        AtividadeMunicipio = ItensServico?.FirstOrDefault(),
                        Cnae = Cnaes?.FirstOrDefault(),
                        Aliquota = _configuracaoNfse?.Aliquota ?? 0,
                        ExigibilidadeIss = _configuracaoNfse?.ExigibilidadeIss,
                        IssRetido = clienteRetencao != null ? Dominio.Enumerations.IssRetido.Retido : Dominio.Enumerations.IssRetido.NaoRetido,
                        ResponsavelRetencao = clienteRetencao?.ResponsavelRetencao,
                    };
            }

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// True when any non-filler row has retained ISS but no ResponsavelRetencao. It reads Nfse
        /// without a null check, so it relies on every non-filler batch row having an Nfse.
        /// </summary>
        private bool HasPendenciaRetido()
        {
            return LoteServicos.Where(x => !x.Filler).Any(x => x.Nfse.IssRetido == Dominio.Enumerations.IssRetido.Retido && !x.Nfse.ResponsavelRetencao.HasValue);
        }

        /// <summary>
        /// Copies the batch editor values (CNAE, activity, aliquota, ISS exigibility and retention)
        /// onto each checked row of the batch; unchecked rows keep their own values. The two string
        /// properties are turned back into enums through their descriptions.
        /// </summary>
        private void AplicarRps()
        {
            foreach (var servico in LoteServicos.Where(x => x.IsChecked))
            {
                servico.Nfse.Cnae = SelectedCnae;
                servico.Nfse.AtividadeMunicipio = SelectedItemServico;
                servico.Nfse.Aliquota = Aliquota;
                servico.Nfse.ExigibilidadeIss = ExigibilidadeIss.GetEnumFromDescription<Dominio.Enumerations.ExigibilidadeIss>();
                servico.Nfse.IssRetido = IssRetido.GetEnumFromDescription<Dominio.Enumerations.IssRetido>();
            }

            // Refreshes the default collection view of LoteServicos so bound lists read the
            // changed rows again.
            CollectionViewSource.GetDefaultView(LoteServicos).Refresh();
        }

        /// <summary>
        /// Removes the row only from the batch. It stays checked in _dic and in ServicosChecked.
        /// </summary>
        private void RemoveRps(ServicoDTO servico)
        {
            if (servico == null)
                return;

            LoteServicos?.Remove(servico);
            LoteServicos?.FillItems();
        }

        /// <summary>
        /// Blocks while any non-filler row has an intermediary whose document, company name or
        /// municipal registration is blank, or that has no municipality code. Rows with no
        /// intermediary pass. Once the check passes, it closes the panel and resumes EnviarLoteRps.
        /// </summary>
        private void SaveIntermediario()
        {
            if (LoteServicos?.Any(x => !x.Filler &&
                                       x.Nfse?.IntermediarioNfse != null &&
                                       (string.IsNullOrWhiteSpace(x.Nfse.IntermediarioNfse.DocIdentificacao) ||
                                        string.IsNullOrWhiteSpace(x.Nfse.IntermediarioNfse.RazaoSocial) ||
                                        string.IsNullOrWhiteSpace(x.Nfse.IntermediarioNfse.InscricaoMunicipal) ||
                                        !x.Nfse.IntermediarioNfse.CodigoMunicipio.HasValue)) == true)
                return;

            AddingIntermediario = false;
            EnviarLoteRps();
        }

        /// <summary>
        /// Opens the returns dialog for the first checked service that has an Nfse, then refreshes
        /// on the same page.
        /// </summary>
        private void Retornos()
        {
            var servico = ServicosChecked.FirstOrDefault();
            if (servico == null || servico.Nfse == null)
                return;

            DialogHelper.RetornosNfse(servico.Nfse);
            _keepCurrentPage = true;
            Search();
        }

        /// <summary>
        /// Parameterless overload for ConsultarLoteRpsCommand. It queries the batch of the first
        /// checked service; CanConsultarLoteRps has already made sure all checked services share
        /// that protocol.
        /// </summary>
        private void ConsultarLoteRps()
        {
            ConsultarLoteRps(ServicosChecked.FirstOrDefault());
        }

        /// <summary>
        /// Queries the batch by the service's send protocol and turns the result into a
        /// notification: NaoProcessado gives a warning, NaoRecebido or Nenhum gives an error, and
        /// any other value gives a plain notification. Then it refreshes on the same page.
        /// </summary>
        private async void ConsultarLoteRps(ServicoDTO servico)
        {
            if (servico == null || _nfseHelper == null)
                return;

            try
            {
                Lock(true);
                var situacaoLoteRps = await _nfseHelper.ConsultarLoteRps(servico.Nfse?.RetornoEnvioLoteRps?.Protocolo);
                Lock(false);
                var notificationType = NotificationMsg.NotificationType.None;
                if (situacaoLoteRps == SituacaoLoteRps.NaoProcessado)
                    notificationType = NotificationMsg.NotificationType.Warning;
                if (situacaoLoteRps == SituacaoLoteRps.NaoRecebido || situacaoLoteRps == SituacaoLoteRps.Nenhum)
                    notificationType = NotificationMsg.NotificationType.Error;
                Notification(situacaoLoteRps.GetDescriptionFromEnum() ?? "", notificationType);
                _keepCurrentPage = true;
                Search();
            }
            catch (Exception ex)
            {
                Lock(false);
                Notification("Erro ao consultar o Lote", NotificationMsg.NotificationType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Takes the send protocol of the first checked service and requires a non-blank one. All
        /// checked services must share it and have either no query result yet or NaoProcessado.
        /// Example: two checked services from different batches give false.
        /// </summary>
        private bool CanConsultarLoteRps()
        {
            var protocolo = ServicosChecked?.FirstOrDefault()?.Nfse?.RetornoEnvioLoteRps?.Protocolo;
            if (string.IsNullOrWhiteSpace(protocolo))
                return false;

            return ServicosChecked?.All(x => x.Nfse != null &&
                                             x.Nfse.RetornoEnvioLoteRps != null &&
                                             x.Nfse.RetornoEnvioLoteRps.Protocolo == protocolo &&
                                             (x.Nfse.RetornoConsultaLoteRps == null || x.Nfse.RetornoConsultaLoteRps?.SituacaoLoteRps == SituacaoLoteRps.NaoProcessado)) == true;
        }

        /// <summary>
        /// Fetches the batches still in processing and queries each protocol in turn, waiting 2 s
        /// between queries but not before the first. The situations returned are not used here; the
        /// closing Search shows them. Any exception stops the loop and raises one error
        /// notification.
        /// </summary>
        private async void ConsultarLotesRps()
        {
            try
            {
                Lock(true);
                var lotes = (await ApiHandler.ServicoController().GetLotesProcessamento()).Value;
                for (int i = 0; i < lotes.Count; i++)
                {
                    if (i > 0)
                        await Task.Delay(2000);

                    await _nfseHelper.ConsultarLoteRps(lotes[i].Protocolo);
                }

                Lock(false);
                _keepCurrentPage = true;
                Search();
            }
            catch (Exception ex)
            {
                Lock(false);
                Notification("Erro ao consultar os Lotes", NotificationMsg.NotificationType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Prepares the batch like SendingRps but sets Substituindo, so EnviarLoteRps substitutes.
        /// No default Nfse is built here, because substitution needs services that already have an
        /// authorized NFS-e.
        /// </summary>
        private async void SubstituirNfse()
        {
            Sending = true;
            Substituindo = true;
            await SetSendingLists();
        }

        /// <summary>
        /// At least one checked service, and every checked service's batch query must be
        /// Autorizado.
        /// </summary>
        private bool CanSubstituirNfse()
        {
            if (ServicosChecked != null && ServicosChecked.Count > 0)
                return ServicosChecked.All(x => x.Nfse != null && x.Nfse.RetornoConsultaLoteRps != null && x.Nfse.RetornoConsultaLoteRps.SituacaoLoteRps == SituacaoLoteRps.Autorizado);

            return false;
        }

        /// <summary>
        /// Asks for confirmation, then cancels every checked service and shows the returns. Search
        /// is async void, so the following Lock(false) runs once Search reaches its first await,
        /// not after the results arrive.
        /// </summary>
        private async void CancelarNfse()
        {
            if (DialogHelper.YesOrNo("Deseja realmente cancelar essa(s) NFS-e?"))
            {
                try
                {
                    Lock(true);
                    var retornos = await _nfseHelper.CancelarNfse(ServicosChecked);
                    RetornoSubstituicaoCancelamentoNfse = new ObservableCollection<RetornoSubstituicaoCancelamentoNfse>(retornos);
                    _keepCurrentPage = true;
                    Search();
                    Lock(false);
                }
                catch (Exception ex)
                {
                    Lock(false);
                    Notification("Erro ao cancelar", NotificationMsg.NotificationType.Error, ex.Message);
                }
            }
        }

        /// <summary>
        /// Same predicate as CanSubstituirNfse: only authorized NFS-e can be cancelled.
        /// </summary>
        private bool CanCancelarNfse()
        {
            if (ServicosChecked != null && ServicosChecked.Count > 0)
                return ServicosChecked.All(x => x.Nfse != null && x.Nfse.RetornoConsultaLoteRps != null && x.Nfse.RetornoConsultaLoteRps.SituacaoLoteRps == SituacaoLoteRps.Autorizado);

            return false;
        }

        /// <summary>
        /// Keeps a single selected row by clearing IsSelected on the first row already selected.
        /// Null and filler rows are ignored.
        /// </summary>
        private void SelectNfse(ServicoDTO servico)
        {
            if (servico == null || servico.Filler)
                return;

            var old = Items?.Where(x => x.IsSelected).FirstOrDefault();
            if (old != null)
                old.IsSelected = false;

            servico.IsSelected = true;
            SelectedNfse = servico;
        }

        /// <summary>
        /// Reloads the selected service from the API before opening the form, so the dialog edits
        /// current data. The Search afterwards goes back to page 1, because _keepCurrentPage is not
        /// set here.
        /// </summary>
        protected override async void Edit()
        {
            if (SelectedNfse != null)
            {
                var result = await ApiHandler.ServicoController().Get(SelectedNfse.Id);
                if (!ProccessResult(result))
                    return;
                DialogHelper.CadastroDialog(result.Value);
                Search();
            }
        }

        private async void ViewXml(ServicoDTO servico)
        {
            if (servico == null)
                return;

            servico = await GetServico(servico);
            DialogHelper.Relatorio(new Dominio.Info.RelatorioInfo()
            {
                Entidade = EntidadeRelatorio.Servico,
                FormatoRelatorio = FormatoRelatorio.Xml,
                Tipo = TipoRelatorio.Entidade,
                Entity = servico
            });
        }

        /// <summary>
        /// Returns the service fetched again by Id. If the call fails, it returns the instance
        /// passed in, so the report still gets something to show.
        /// </summary>
        private async Task<ServicoDTO> GetServico(ServicoDTO servico)
        {
            var result = await ApiHandler.ServicoController().Get(servico.Id);
            if (result.IsSuccess)
                servico = result.Value;

            return servico;
        }

        private async void ViewPdf(ServicoDTO servico)
        {
            if (servico == null)
                return;

            servico = await GetServico(servico);
            DialogHelper.Relatorio(new Dominio.Info.RelatorioInfo()
            {
                Entidade = EntidadeRelatorio.Servico,
                FormatoRelatorio = FormatoRelatorio.Pdf,
                Tipo = TipoRelatorio.Entidade,
                Entity = servico
            });
        }

        /// <summary>
        /// Clears the selection and every recorded check mark, so checks never survive a search. It
        /// goes back to page 1 unless a caller set _keepCurrentPage just before. The commands are
        /// re-evaluated after the new page loads.
        /// </summary>
        public override async void Search()
        {
            SelectedNfse = null;
            _dic?.Clear();
            if (!_keepCurrentPage)
                CurrentPage = 1;
            _keepCurrentPage = false;
            await SearchNfse();
            RaiseCanExecuteChanged();
            Items?.FillItems();
        }

        /// <summary>
        /// Builds the filter with 30 rows per page, ordered by issue date. The blank nature entry
        /// (Guid.Empty) becomes null, meaning no nature filter.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchNfseInfo()
            {
                IdCliente = Cliente?.Id,
                IdNaturezaServico = NaturezaServico != null && NaturezaServico.Id != Guid.Empty ? NaturezaServico.Id : null,
                Page = CurrentPage,
                Take = 30,
                OrderBy = OrderBy.DataEmissao,
                IdFuncionario = Funcionario?.Id,
                StatusNfse = statusNfse,
                GrupoCliente = GrupoCliente,
                DataInicio = DataInicio,
                DataFinal = DataFinal
            };
        }

        /// <summary>
        /// Replaces PageCount and Items with the page returned. On failure ProccessResult is left
        /// to report it, and Items keeps the previous page.
        /// </summary>
        private async Task SearchNfse()
        {
            var result = await GetItems();
            if (result.ProccessResult())
            {
                var info = result.Value;
                info.Items?.ForEach(x => { x.Checked += Checked; });
                PageCount = info.PageCount;
                Items = new ObservableCollection<ServicoDTO>(info.Items ?? new List<ServicoDTO>());
            }
        }

        /// <summary>
        /// Unchecking clears _dic and the visible rows. Checking walks every page: the current
        /// page's Items are checked through their Checked handler, recorded under CurrentPage, and
        /// every other page is fetched with the same filters. Example: PageCount 3 and CurrentPage
        /// 2 fetch pages 1 and 3 one after another.
        /// </summary>
        private async void SelectTodos(bool selectTodos)
        {
            _dic?.Clear();

            if (!selectTodos)
            {
                foreach (var item in Items)
                    item.IsChecked = false;

                return;
            }


            for (int i = 1; i <= PageCount; i++)
            {
                if (i == CurrentPage)
                {
                    foreach (var item in Items)
                        item.IsChecked = true;
                }
                else
                {
                    var search = GetSearchInfo();
                    search.Page = i;
                    _currentPageAll = i;
                    // Other pages are fetched with ServicoController().Search, not SearchNfse.
                    // These items are not in Items, so they are recorded only through
                    // CheckAllItem.
                    foreach (var item in (await ApiHandler.ServicoController().Search(search)).Value.Items)
                    {
                        // The handler must be attached before IsChecked is set, or the check would
                        // not reach _dic.
                        item.Checked += CheckAllItem;
                        item.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the base fetch with the NFS-e search endpoint and hooks Checked on every
        /// returned item. A failed result is returned unchanged. The page info itself is turned
        /// into the Result through the Result type's conversion from its value.
        /// </summary>
        protected override async Task<Result<SearchedInfo<ServicoDTO>>> GetItems()
        {
            var result = await ApiHandler.ServicoController().SearchNfse(GetSearchInfo());
            if (!result.IsSuccess)
                return result;

            var info = result.Value;
            foreach (var item in info.Items ?? new List<ServicoDTO>())
                item.Checked += Checked;

            return info;
        }

        /// <summary>
        /// After the base class loads the page, it restores check marks from _dic for rows whose Id
        /// is recorded under the new CurrentPage. It uses SetCheckedNonInvoke instead of assigning
        /// IsChecked, which would raise the Checked handler with its _dic and selection
        /// bookkeeping.
        /// </summary>
        protected override async Task NavigatePage(int page)
        {
            await base.NavigatePage(page);
            foreach (var item in Items.Where(x => !x.Filler))
            {
                if (_dic.Keys.Contains(CurrentPage) && _dic[CurrentPage].Any(x => x.Id == item.Id))
                {
                    item.SetCheckedNonInvoke(true);
                }
            }
        }

        /// <summary>
        /// Handler for items fetched by SelectTodos. It only records checks under _currentPageAll,
        /// skips an Id already present, and ignores unchecks. It does not touch selection.
        /// </summary>
        private void CheckAllItem(EntityDTO item, bool value)
        {
            if (value && item != null)
            {
                if (!_dic.ContainsKey(_currentPageAll))
                    _dic.Add(_currentPageAll, new List<ServicoDTO>());

                if (!_dic[_currentPageAll].Any(x => x.Id == ((ServicoDTO)item).Id))
                    _dic[_currentPageAll].Add((ServicoDTO)item);
            }
        }

        /// <summary>
        /// Checking records the service under CurrentPage, makes it the only selected row and makes
        /// it SelectedNfse. Unchecking removes it by Id, but only from the current page's list.
        /// Either way the command states are re-evaluated, because they all depend on
        /// ServicosChecked.
        /// </summary>
        private void Checked(EntityDTO entity, bool value)
        {
            if (value && entity != null)
            {
                if (!_dic.ContainsKey(CurrentPage))
                    _dic.Add(CurrentPage, new List<ServicoDTO>());

                if (!_dic[CurrentPage].Any(x => x.Id == ((ServicoDTO)entity).Id))
                    _dic[CurrentPage].Add((ServicoDTO)entity);

                var oldSelected = Items?.Where(x => x.IsSelected && x != entity).FirstOrDefault();
                if (oldSelected != null)
                    oldSelected.IsSelected = false;

                entity.IsSelected = true;
                if (entity != SelectedNfse)
                    SelectedNfse = (ServicoDTO)entity;
            }
            else if (!value && entity != null)
            {
                if (_dic.ContainsKey(CurrentPage))
                    _dic[CurrentPage].RemoveAll(x => x.Id == ((ServicoDTO)entity).Id);
            }

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Re-evaluates the four commands that have a CanExecute predicate. Call it after anything
        /// that changes ServicosChecked or the loaded configuration.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            SendingRpsCommand?.NotifyCanExecuteChanged();
            ConsultarLoteRpsCommand?.NotifyCanExecuteChanged();
            SubstituirNfseCommand?.NotifyCanExecuteChanged();
            CancelarNfseCommand?.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Broadcasts a LockMsg carrying the flag through the default weak messenger.
        /// EnviarLoteRps, both ConsultarLoteRps paths and CancelarNfse send Lock(false) in their
        /// catch blocks as well, so a failure does not leave the lock on.
        /// </summary>
        private void Lock(bool lck)
        {
            WeakReferenceMessenger.Default.Send<LockMsg>(new LockMsg(lck));
        }

        /// <summary>
        /// Opens the configuration form with the loaded configuration, or a new one if none is
        /// loaded, then runs Loaded again to reload the configuration, the lookups and the list.
        /// </summary>
        private void OpenConfiguracaoNfse()
        {
            DialogHelper.CadastroDialog(_configuracaoNfse ?? new ConfiguracaoNfseDTO());
            Loaded();
        }

        #region Filters
        private ObservableCollection<NaturezaServicoDTO> naturezasServico;
        public ObservableCollection<NaturezaServicoDTO> NaturezasServico
        {
            get { return naturezasServico; }
            set { naturezasServico = value; RaisePropertyChanged("NaturezasServico"); }
        }

        private ObservableCollection<string> gruposCliente;
        public ObservableCollection<string> GruposCliente
        {
            get { return gruposCliente; }
            set { gruposCliente = value; RaisePropertyChanged("GruposCliente"); }
        }

        private string grupoCliente;
        public string GrupoCliente
        {
            get { return grupoCliente; }
            set { grupoCliente = value; RaisePropertyChanged("GrupoCliente"); }
        }

        private NaturezaServicoDTO naturezaServico;
        public NaturezaServicoDTO NaturezaServico
        {
            get { return naturezaServico; }
            set { naturezaServico = value; RaisePropertyChanged("NaturezaServico"); }
        }

        private DateTime? dataInicio;
        public DateTime? DataInicio
        {
            get { return dataInicio; }
            set { dataInicio = value; RaisePropertyChanged("DataInicio"); }
        }

        private DateTime? dataFinal;
        public DateTime? DataFinal
        {
            get { return dataFinal; }
            set { dataFinal = value; RaisePropertyChanged("DataFinal"); }
        }

        private ClienteDTO cliente;
        public ClienteDTO Cliente
        {
            get { return cliente; }
            set { cliente = value; RaisePropertyChanged("Cliente"); }
        }

        private FuncionarioDTO funcionario;
        public FuncionarioDTO Funcionario
        {
            get { return funcionario; }
            set { funcionario = value; RaisePropertyChanged("Funcionario"); }
        }

        public List<string> ListaStatus { get; set; }

        private StatusNfse? statusNfse;
        /// <summary>
        /// Stored as a nullable enum and shown as its description for the combo box. A blank value
        /// means no status filter in GetSearchInfo.
        /// </summary>
        public string StatusNfse
        {
            get
            {
                return statusNfse?.GetDescriptionFromEnum();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    statusNfse = null;
                else
                    statusNfse = value.GetEnumFromDescription<StatusNfse>();

                RaisePropertyChanged("StatusNfse");
            }
        }
        #endregion

        #region View
        private ServicoDTO selectedNfse;
        /// <summary>
        /// The setter re-evaluates the commands and raises its change notification. Search sets it
        /// to null at the start of every search.
        /// </summary>
        public ServicoDTO SelectedNfse
        {
            get
            {
                return selectedNfse;
            }
            set
            {
                selectedNfse = value;
                if (value == null)
                    ServicosChecked.Clear();

                RaiseCanExecuteChanged();
                RaisePropertyChanged("SelectedNfse");
            }
        }

        private bool sending;
        public bool Sending
        {
            get
            {
                return sending;
            }
            set
            {
                sending = value;
                RaisePropertyChanged("Sending");
            }
        }

        private bool addingIntermediario;
        public bool AddingIntermediario
        {
            get
            {
                return addingIntermediario;
            }
            set
            {
                addingIntermediario = value;
                RaisePropertyChanged("AddingIntermediario");
            }
        }

        private bool substituindo;
        public bool Substituindo
        {
            get
            {
                return substituindo;
            }
            set
            {
                substituindo = value;
                RaisePropertyChanged("Substituindo");
            }
        }

        private ObservableCollection<RetornoSubstituicaoCancelamentoNfse> retornoSubstituicaoCancelamentoNfse;
        public ObservableCollection<RetornoSubstituicaoCancelamentoNfse> RetornoSubstituicaoCancelamentoNfse
        {
            get { return retornoSubstituicaoCancelamentoNfse; }
            set
            {
                retornoSubstituicaoCancelamentoNfse = value;
                RaisePropertyChanged("RetornoSubstituicaoCancelamentoNfse");
                RaisePropertyChanged("HasRetornoSubstituicaoCancelamentoNfse");
            }
        }

        /// <summary>
        /// True only when the returns collection has items. The setter ignores its value and only
        /// raises the change notification again.
        /// </summary>
        public bool HasRetornoSubstituicaoCancelamentoNfse
        {
            get { return RetornoSubstituicaoCancelamentoNfse?.Count > 0; }
            set
            {
                RaisePropertyChanged("HasRetornoSubstituicaoCancelamentoNfse");
            }
        }

        private ObservableCollection<ServicoDTO> loteServicos;
        public ObservableCollection<ServicoDTO> LoteServicos
        {
            get
            {
                return loteServicos;
            }
            set
            {
                loteServicos = value;
                RaisePropertyChanged("LoteServicos");
            }
        }

        private ObservableCollection<ServicoDTO> loteRetido;
        /// <summary>
        /// Retained-ISS services shown in the intermediary panel. EnviarLoteRps fills it when a
        /// responsible party is missing.
        /// </summary>
        public ObservableCollection<ServicoDTO> LoteRetido
        {
            get
            {
                return loteRetido;
            }
            set
            {
                loteRetido = value;
                RaisePropertyChanged("LoteRetido");
            }
        }

        private ObservableCollection<CnaeDTO> cnaes;
        public ObservableCollection<CnaeDTO> Cnaes
        {
            get
            {
                return cnaes;
            }
            set
            {
                cnaes = value;
                RaisePropertyChanged("Cnaes");
            }
        }

        private CnaeDTO selectedCnae;
        public CnaeDTO SelectedCnae
        {
            get
            {
                return selectedCnae;
            }
            set
            {
                selectedCnae = value;
                RaisePropertyChanged("SelectedCnae");
            }
        }

        private decimal aliquota;
        /// <summary>
        /// Batch editor aliquota. SetSendingLists and SendindRps take it from the configuration,
        /// and AplicarRps copies it to the checked rows.
        /// </summary>
        public decimal Aliquota
        {
            get
            {
                return aliquota;
            }
            set
            {
                aliquota = value;
                RaisePropertyChanged("Aliquota");
            }
        }

        private ObservableCollection<AtividadeMunicipioDTO> itensServico;
        public ObservableCollection<AtividadeMunicipioDTO> ItensServico
        {
            get
            {
                return itensServico;
            }
            set
            {
                itensServico = value;
                RaisePropertyChanged("ItensServico");
            }
        }

        private AtividadeMunicipioDTO selectedItemServico;
        public AtividadeMunicipioDTO SelectedItemServico
        {
            get
            {
                return selectedItemServico;
            }
            set
            {
                selectedItemServico = value;
                RaisePropertyChanged("SelectedItemServico");
            }
        }

        /// <summary>
        /// This and the following detail properties read through null-conditional chains, so they
        /// show null or 0 with nothing selected. Their setters write straight into SelectedNfse's
        /// Nfse and need the whole chain to be non-null.
        /// </summary>
        public string RpsNumero
        {
            get
            {
                return SelectedNfse?.Nfse?.Rps?.Numero;
            }
            set
            {
                SelectedNfse.Nfse.Rps.Numero = value;
                RaisePropertyChanged("RpsNumero");
            }
        }

        public string RpsSerie
        {
            get
            {
                return SelectedNfse?.Nfse?.Rps?.Serie;
            }
            set
            {
                SelectedNfse.Nfse.Rps.Serie = value;
                RaisePropertyChanged("RpsSerie");
            }
        }

        public string NfseNumero
        {
            get
            {
                return SelectedNfse?.Nfse?.Numero;
            }
            set
            {
                SelectedNfse.Nfse.Numero = value;
                RaisePropertyChanged("NfseNumero");
            }
        }

        public string NfseCodigoVerificacao
        {
            get
            {
                return SelectedNfse?.Nfse?.CodigoVerificacao;
            }
            set
            {
                SelectedNfse.Nfse.CodigoVerificacao = value;
                RaisePropertyChanged("NfseCodigoVerificacao");
            }
        }

        /// <summary>
        /// Reads 0 when there is no selection, no Nfse or no send return.
        /// </summary>
        public int RetornoEnvioNumeroLote
        {
            get
            {
                return SelectedNfse?.Nfse?.RetornoEnvioLoteRps?.NumeroLote ?? 0;
            }
            set
            {
                SelectedNfse.Nfse.RetornoEnvioLoteRps.NumeroLote = value;
                RaisePropertyChanged("RetornoEnvioNumeroLote");
            }
        }

        public DateTime? RetornoEnvioRecebimento
        {
            get
            {
                return SelectedNfse?.Nfse?.RetornoEnvioLoteRps?.DataRecebimento;
            }
            set
            {
                SelectedNfse.Nfse.RetornoEnvioLoteRps.DataRecebimento = value;
                RaisePropertyChanged("RetornoEnvioRecebimento");
            }
        }

        public string RetornoEnvioProtocolo
        {
            get
            {
                return SelectedNfse?.Nfse?.RetornoEnvioLoteRps?.Protocolo;
            }
            set
            {
                SelectedNfse.Nfse.RetornoEnvioLoteRps.Protocolo = value;
                RaisePropertyChanged("RetornoEnvioProtocolo");
            }
        }

        public List<string> ListaExigibilidadeIss { get; set; }

        private Dominio.Enumerations.ExigibilidadeIss? exigibilidadeIss;
        /// <summary>
        /// Batch editor ISS exigibility, held as a nullable enum and shown as its description. A
        /// blank value gives null, and AplicarRps turns the description back into the enum.
        /// </summary>
        public string ExigibilidadeIss
        {
            get
            {
                return exigibilidadeIss?.GetDescriptionFromEnum();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    exigibilidadeIss = null;
                else
                    exigibilidadeIss = value.GetEnumFromDescription<Dominio.Enumerations.ExigibilidadeIss>();

                RaisePropertyChanged("ExigibilidadeIss");
            }
        }

        public List<string> ListaIssRetido { get; set; }

        private Dominio.Enumerations.IssRetido? issRetido;
        /// <summary>
        /// Batch editor ISS retention, handled the same way as ExigibilidadeIss. SetSendingLists
        /// and SendindRps reset it to NaoRetido.
        /// </summary>
        public string IssRetido
        {
            get
            {
                return issRetido?.GetDescriptionFromEnum();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    issRetido = null;
                else
                    issRetido = value.GetEnumFromDescription<Dominio.Enumerations.IssRetido>();

                RaisePropertyChanged("IssRetido");
            }
        }

        public List<string> ListaResponsavelRetencao { get; set; }

        private string docIntermediario;
        public string DocIntermediario
        {
            get
            {
                return docIntermediario;
            }
            set
            {
                docIntermediario = value;
                RaisePropertyChanged("DocIntermediario");
            }
        }

        private string inscricaoIntermediario;
        public string InscricaoIntermediario
        {
            get
            {
                return inscricaoIntermediario;
            }
            set
            {
                inscricaoIntermediario = value;
                RaisePropertyChanged("InscricaoIntermediario");
            }
        }
        #endregion
    }
}
