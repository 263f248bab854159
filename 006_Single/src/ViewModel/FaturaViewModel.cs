/*
 * Drives an invoice search screen. The month, client, contract, status, NFS-e and client-group
 * filters are packed by GetSearchInfo into the request the base class runs. Each returned row gets
 * a Checked handler, so ticking a row re-evaluates command availability and the summed totals.
 * Commands split the checked rows by NaoGerada: rows not yet generated are invoiced through
 * SaveFaturas and may then get boletos through GerarCobrancas, while generated rows can be
 * cancelled, billed or shared as reports. Faturar locks the UI with a LockMsg pair and the
 * _gerando flag while it runs.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
namespace Single.ViewModel
{
    [Module(Modules.Servicos, SubModules.Fatura)]
    public class FaturaViewModel : BuscaBaseViewModel<FaturaDTO>
    {
        #region Fields
        /// <summary>
        /// Set and cleared only inside Faturar, so a second batch invoicing run returns at once
        /// while one is still awaiting the API.
        /// </summary>
        bool _gerando;
        ObservableCollection<DateTime?> meses;
        ClienteDTO cliente;
        ContratoDTO contrato;

        /// <summary>
        /// Of these three, only Geradas and NaoGeradas reach the search request; a false value maps
        /// to null there, so the filter is dropped rather than inverted.
        /// </summary>
        bool todas;
        bool geradas;
        bool naoGeradas;

        ObservableCollection<string> gruposCliente;
        string grupoCliente;
        bool nfseEnviada;
        /// <summary>
        /// Sent as UnificarCobranca only by the batch Faturar; single-row FaturarFatura leaves it
        /// out.
        /// </summary>
        bool unificar;
        #endregion

        #region Constructor
        public FaturaViewModel(ISessionService session) : base(session)
        {
            // Commands built with a Can predicate only re-query it when the
            // NotifyCanExecuteChanged override runs, which happens whenever a row's Checked event
            // fires.
            this.FaturarCommand = new RelayCommand(Faturar, CanFaturar);
            this.FaturarFaturaCommand = new RelayCommand<FaturaDTO>(FaturarFatura);
            this.CancelarFaturaCommand = new RelayCommand<FaturaDTO>(CancelarFatura);
            this.CancelarCommand = new RelayCommand(Cancelar, CanCancelar);
            this.EnviarFaturasCommand = new RelayCommand(EnviarFaturas, CanEnviarFaturas);
            this.GerarCobrancasCommand = new RelayCommand(GerarCobrancas, CanGerarCobrancas);
            this.ViewPdfCommand = new RelayCommand<FaturaDTO>(ViewPdf);

            // Seeds one month (the last day of the current month), so the first Search in Loaded
            // passes the month check.
            Meses = [DateTime.Today.GetLastDayOfMonth()];
            Todas = true;
            this.Unificar = true;
        }
        #endregion

        #region Props

        public SingleRelayCommand EditCommand { get; set; }
        public SingleRelayCommand DeleteCommand { get; set; }
        public SingleRelayCommand NewCommand { get; set; }
        public RelayCommand FaturarCommand { get; set; }
        public RelayCommand<FaturaDTO> FaturarFaturaCommand { get; set; }
        public RelayCommand<FaturaDTO> CancelarFaturaCommand { get; set; }
        public RelayCommand GerarCobrancasCommand { get; set; }
        public RelayCommand CancelarCommand { get; set; }
        public RelayCommand EnviarFaturasCommand { get; set; }
        public RelayCommand<FaturaDTO> ViewPdfCommand { get; set; }

        #endregion

        #region Commands
        /// <summary>
        /// Invoices one row without the UI lock or the Unificar option; a row with no
        /// ContratoCliente is sent with Guid.Empty and a null month.
        /// </summary>
        async void FaturarFatura(FaturaDTO fatura)
        {
            if (fatura == null) return;

            var idsFatura = await ApiHandler.FaturaController().SaveFaturas([
                new FaturaInfo()
                {
                    IdContratoCliente = fatura.ContratoCliente?.Id ?? Guid.Empty,
                    Mes = fatura.ContratoCliente?.Mes
                }
            ]);

            // Boleto generation is offered only when ProccessResult accepts the save; Search runs
            // afterwards either way to refresh the statuses.
            if (this.ProccessResult(idsFatura))
            {
                await this.GerarCobrancas(idsFatura.Value);
            }

            this.Search();
        }
        async void Faturar()
        {
            if (_gerando)
                return;
            try
            {
                // The lock message goes out before the flag is set, and the finally block undoes
                // both in reverse order, even on the early return below.
                WeakReferenceMessenger.Default.Send(new LockMsg(true));
                _gerando = true;
                // Example: rows A (not generated, checked), B (not generated, unchecked) and C
                // (generated, checked) yield only A's ContratoCliente.
                var faturas = Items?.Where(x => x.NaoGerada && x.IsChecked).Select(x => x.ContratoCliente)?.ToList();

                // Null only when Items is null; CanFaturar needs at least one matching row, so the
                // command is normally disabled before an empty list gets here.
                if (faturas == null) return;


                var idsFatura = await ApiHandler.FaturaController().SaveFaturas(
                    [.. faturas.Select(x => new FaturaInfo()
                {
                    IdContratoCliente = x?.Id ?? Guid.Empty,
                    Mes = x?.Mes,
                    UnificarCobranca = this.Unificar
                })]);

                if (this.ProccessResult(idsFatura))
                {
                    await this.GerarCobrancas(idsFatura.Value);
                }

                this.Search();
            }
            catch (Exception) { }
            finally
            {
                _gerando = false;
                WeakReferenceMessenger.Default.Send(new LockMsg(false));
            }
        }
        bool CanFaturar()
        {
            return Items?.Any(x => x.NaoGerada && x.IsChecked) ?? false;
        }
        async void CancelarFatura(FaturaDTO fatura)
        {
            if (fatura == null) return;

            bool confirm = DialogHelper.YesOrNo("Deseja realmente cancelar esta fatura?");
            if (!confirm) return;

            var resultado = await ApiHandler.FaturaController().Cancelar(fatura.Id);

            if (ProccessResult(resultado))
            {
                Search();
            }

        }
        /// <summary>
        /// Works on already generated rows and sends the invoice Ids themselves, not the contract
        /// ids used when invoicing.
        /// </summary>
        async void GerarCobrancas()
        {
            var faturas = this.Items?.Where(x => !x.NaoGerada && x.IsChecked).Select(x => x.Id)?.ToList();
            if (faturas == null || faturas.Count == 0)
                return;

            await GerarCobrancas([.. faturas]);
        }
        bool CanGerarCobrancas()
        {
            return Items?.Any(x => !x.NaoGerada && x.IsChecked) ?? false;
        }

        /// <summary>
        /// Shared by both invoicing paths and the command. The yes/no prompt and the boleto
        /// configuration picker each end the method silently when declined.
        /// </summary>
        private async Task GerarCobrancas(List<Guid> idsFatura)
        {
            bool confirm = DialogHelper.YesOrNo("Deseja gerar as cobranças dessas faturas?");
            if (!confirm) return;

            ConfiguracaoBoletoDTO configuracao = DialogHelper.SelectConfiguracaoBoleto();
            if (configuracao == null) return;

            var resultado = await ApiHandler.BoletoController().GerarBoletosFromFatura(new FaturaBoletoInfo()
            {
                ConfiguracaoBoleto = configuracao,
                IdsFatura = idsFatura
            });

            if (ProccessResult(resultado))
            {
                this.Notification("Cobranças geradas com sucesso");
            }
        }
        async void ViewPdf(FaturaDTO fatura)
        {
            if (fatura == null) return;

            // Loads the full invoice through the base Controller instead of passing the grid row,
            // so the report gets the server's current entity.
            var resultado = await this.Controller.Get(fatura.Id);

            if (this.ProccessResult(resultado))
            {
                DialogHelper.Relatorio(new RelatorioInfo()
                {
                    Entidade = EntidadeRelatorio.Fatura,
                    Entity = resultado.Value,
                    FormatoRelatorio = FormatoRelatorio.Pdf,
                    Tipo = TipoRelatorio.Entidade
                });
            }
        }
        /// <summary>
        /// Batch version of CancelarFatura: one confirmation for all checked generated rows, then
        /// one CancelarFaturas call with their Ids.
        /// </summary>
        async void Cancelar()
        {
            var faturas = this.Items?.Where(x => !x.NaoGerada && x.IsChecked).Select(x => x.Id)?.ToList();
            if (faturas == null || faturas.Count == 0)
                return;

            bool confirm = DialogHelper.YesOrNo("Deseja realmente cancelar estas faturas?");
            if (!confirm) return;

            var resultado = await ApiHandler.FaturaController().CancelarFaturas(faturas);

            if (ProccessResult(resultado))
            {
                Search();
            }

        }
        bool CanCancelar()
        {
            return Items?.Any(x => !x.NaoGerada && x.IsChecked) ?? false;
        }
        /// <summary>
        /// Fetches every report registered for the invoice entity and hands them, with the selected
        /// invoice Ids, to the share dialog; nothing is sent if that lookup fails.
        /// </summary>
        async void EnviarFaturas()
        {
            var itens = this.Items?.Where(x => !x.NaoGerada && x.IsChecked)?.Select(x => x.Id)?.ToList();
            if (itens == null || itens.Count == 0)
                return;

            var entidades = RelatorioEntidadeExtensions.GetEntidades(EntidadeRelatorio.Fatura);
            var relatorios = await ApiHandler.RelatorioController().GetByEntidades(entidades);

            if (this.ProccessResult(relatorios))
            {
                DialogHelper.Share(relatorios.Value.Select(x => new RelatorioInfo()
                {
                    Entidade = x.Entidade,
                    FileName = x.Descricao,
                    Padrao = x.Padrao,
                    IdRelatorio = x.Id,
                    Tipo = TipoRelatorio.Entidade,
                    FormatoRelatorio = x.GetFormatoRelatorioEntidade(),
                    Relatorio = x.Descricao
                }).ToList(), EntidadeRelatorio.Fatura, true, itens);
            }

        }
        bool CanEnviarFaturas()
        {
            return Items?.Any(x => !x.NaoGerada && x.IsChecked) ?? false;
        }
        #endregion

        #region Methods
        async protected override void Loaded()
        {
            // When the group lookup fails, GruposCliente keeps its previous value and loading
            // continues.
            var gruposClientesResult = await ApiHandler.ClientesController().GetGrupos();
            if (ProccessResult(gruposClientesResult))
            {
                ObservableCollection<string> grupos = new();
                foreach (var grupo in gruposClientesResult.Value)
                {
                    grupos.Add(grupo);
                }
                this.GruposCliente = grupos;
                // Inserted after assignment, so the blank entry sits at index 0 ahead of the
                // server's groups.
                GruposCliente.Insert(0, "");

            }
            // Without a month, an empty Items collection is filled instead of calling Search,
            // which would only show the error notification.
            if (this.Meses != null && Meses?.Count > 0)
                this.Search();
            else
            {
                this.Items = new ObservableCollection<FaturaDTO>();
                FillItems();
            }

        }

        public override void Search()
        {
            // Guards every search path, including the refresh after invoicing or cancelling, so an
            // empty month list never reaches the base search.
            if (Meses == null || Meses?.Count == 0)
            {
                this.Notification("Selecione ao menos 1 mês", NotificationMsg.NotificationType.Error);
                return;
            }
            base.Search();
        }


        /// <summary>
        /// Total, Faturado and Faturando are computed getters with no backing field, so they are
        /// re-raised here together with the command states.
        /// </summary>
        protected override void NotifyCanExecuteChanged()
        {
            RaisePropertyChanged("Faturando");
            RaisePropertyChanged("Faturado");
            RaisePropertyChanged("Total");

            FaturarCommand?.NotifyCanExecuteChanged();
            CancelarCommand?.NotifyCanExecuteChanged();
            EnviarFaturasCommand?.NotifyCanExecuteChanged();
            GerarCobrancasCommand?.NotifyCanExecuteChanged();
        }
        /// <summary>
        /// Subscribes ItemChecked on every row of each fresh result; the ForEach is skipped when
        /// the page has no Items.
        /// </summary>
        protected async override Task<Result<SearchedInfo<FaturaDTO>>> GetItems()
        {
            var resultado = await base.GetItems();
            if (resultado.IsSuccess)
            {
                resultado.Value.Items?.ForEach(x =>
                {
                    x.Checked += ItemChecked;
                });
            }

            return resultado;
        }

        /// <summary>
        /// The row and the value are ignored; any check change re-evaluates all totals and
        /// commands.
        /// </summary>
        void ItemChecked(EntityDTO entityDTO, bool value)
        {
            this.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Clears Meses in place, so the next Search warns until a month is picked. Geradas,
        /// NaoGeradas, NfseEnviada and GrupoCliente are left as they are.
        /// </summary>
        protected override void Clean()
        {
            this.Cliente = null;
            this.Contrato = null;
            this.Meses?.Clear();
            this.Todas = true;
        }
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchFaturaInfo()
            {
                Meses = [.. (Meses ?? [])],
                IdCliente = Cliente?.Id,
                IdContrato = Contrato?.Id,
                SomenteGeradas = Geradas ? true : null,
                SomenteAGerar = NaoGeradas ? true : null,
                NfseEnviada = NfseEnviada ? true : null,
                GrupoCliente = this.GrupoCliente,
            };
        }
        #endregion

        #region Props
        public ObservableCollection<DateTime?> Meses
        {
            get => meses;
            set
            {
                meses = value;
                RaisePropertyChanged("Meses");
            }
        }

        public ClienteDTO Cliente
        {
            get => cliente;
            set
            {
                cliente = value;
                RaisePropertyChanged("Cliente");
            }
        }
        public bool Todas
        {
            get => todas;
            set
            {
                todas = value;
                RaisePropertyChanged("Todas");
            }
        }
        public bool Geradas
        {
            get => geradas;
            set
            {
                geradas = value;
                // Unticking Geradas also clears NfseEnviada, so the NFS-e filter cannot stay on
                // without the generated filter.
                if (!value)
                {
                    this.NfseEnviada = false;
                }

                RaisePropertyChanged("Geradas");
            }
        }
        public bool NaoGeradas
        {
            get => naoGeradas;
            set
            {
                naoGeradas = value;
                RaisePropertyChanged("NaoGeradas");
            }
        }

        public ObservableCollection<string> GruposCliente
        {
            get => this.gruposCliente;
            set
            {
                this.gruposCliente = value;
                this.RaisePropertyChanged("GruposCliente");
            }
        }

        public string GrupoCliente
        {
            get => this.grupoCliente;
            set
            {
                this.grupoCliente = value;
                this.RaisePropertyChanged("GrupoCliente");
            }
        }

        public bool NfseEnviada
        {
            get => this.nfseEnviada;
            set
            {
                this.nfseEnviada = value;
                this.RaisePropertyChanged("NfseEnviada");
            }
        }
        public bool Unificar
        {
            get => this.unificar;
            set
            {
                this.unificar = value;
                this.RaisePropertyChanged("Unificar");
            }
        }
        /// <summary>
        /// The setter ignores its value and only raises the change. Example: rows worth 100
        /// (generated), 50 (not generated, checked) and 30 (not generated, unchecked) give Total
        /// 180.
        /// </summary>
        public decimal Total
        {
            get => this.Items?.Sum(x => x.Valor) ?? 0;
            set
            {
                this.RaisePropertyChanged("Total");
            }
        }

        public decimal Faturado
        {
            // With the same rows, only the generated 100 counts, so Faturado is 100.
            get => this.Items?.Where(x => !x.NaoGerada).Sum(x => x.Valor) ?? 0;
            set
            {
                this.RaisePropertyChanged("Faturado");
            }
        }

        public decimal Faturando
        {
            // With the same rows, only the checked, not yet generated 50 counts; this is the
            // amount Faturar would invoice.
            get => this.Items?.Where(x => x.NaoGerada && x.IsChecked).Sum(x => x.Valor) ?? 0;
            set
            {
                this.RaisePropertyChanged("Faturando");
            }
        }
        public ContratoDTO Contrato
        {
            get
            {
                return contrato;
            }

            set
            {
                contrato = value;
                RaisePropertyChanged("Contrato");
            }
        }
        #endregion

    }
}
