/*
 * Backs the NFS-e settings screen for the session's company. Loaded fetches the company's
 * configuration through the controller, or creates a blank one, and SetEntity turns its CNAE,
 * municipal activity and withholding-client lists into observable collections. It also wires
 * default-change handlers and seeds defaults for a new record. Enum fields reach the view as
 * description strings for combo boxes and are converted back on set. The add and delete commands
 * save a new configuration first, send each link change to the controller, then update the local
 * collection, while the default handlers keep one default CNAE and one default activity.
 */
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dominio.Attributes;
using Single.ViewModel;
using EnumExtension = Single.Extensions.EnumExtensions;

namespace Single.ViewModel
{
    [Module(Modules.Configuracoes, SubModules.NFSe)]
    public class ConfiguracaoNfseViewModel : CadastroBaseViewModel<ConfiguracaoNfseDTO>
    {
        /// <summary>
        /// Each enum is turned into its list of descriptions so the combo boxes bind to strings.
        /// Assigning the first description through the ResponsavelRetencao property also fills the
        /// backing field, so AddClienteRetencao has a responsible party before the user picks one.
        /// </summary>
        public ConfiguracaoNfseViewModel(ISessionService session) : base(session)
        {
            ListaProvedores = EnumExtension.GetEnumListDescriptions<ProvedorNfse>(typeof(ProvedorNfse));
            ListaVersao = EnumExtension.GetEnumListDescriptions<VersaoNfse>(typeof(VersaoNfse));
            ListaAmbiente = EnumExtension.GetEnumListDescriptions<IdentificacaoAmbiente>(typeof(IdentificacaoAmbiente));
            ListaExigibilidadeIss = EnumExtension.GetEnumListDescriptions<ExigibilidadeIss>(typeof(ExigibilidadeIss));
            ListaIncentivoFiscal = EnumExtension.GetEnumListDescriptions<IncentivoFiscal>(typeof(IncentivoFiscal));
            ListaOptanteSimplesNacional = EnumExtension.GetEnumListDescriptions<OptanteSimplesNacional>(typeof(OptanteSimplesNacional));
            ListaRegimeEspecialTributacao = EnumExtension.GetEnumListDescriptions<RegimeEspecialTributacao>(typeof(RegimeEspecialTributacao));
            ListaResponsavelRetencao = EnumExtension.GetEnumListDescriptions<ResponsavelRetencao>(typeof(ResponsavelRetencao));
            ResponsavelRetencao = ListaResponsavelRetencao.FirstOrDefault();

            AddCnaeCommand = new RelayCommand(AddCnae);
            DeleteCnaeCommand = new RelayCommand<CnaeDTO>(DeleteCnae);
            AddAtividadeMunicipioCommand = new RelayCommand(AddAtividadeMunicipio);
            DeleteAtividadeMunicipioCommand = new RelayCommand<AtividadeMunicipioDTO>(DeleteAtividadeMunicipio);
            AddClienteRetencaoCommand = new RelayCommand(AddClienteRetencao);
            DeleteClienteRetencaoCommand = new RelayCommand<ClienteRetencaoIssNfseDTO>(DeleteClienteRetencao);

            // Filter for the ISS financial entry type lookup: the first page of 50 active credit
            // types whose financial operation is with a bank account.
            SearchTipoLancamentoFinanceiroIss = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.ContaBancaria,
                TipoLancamento = TipoLancamento.Credito
            };
        }

        /// <summary>
        /// The result goes through ProccessResult, and Entity is replaced only when that reports
        /// success. If nothing was assigned, a blank DTO is used so the wrapper properties and
        /// commands have a target.
        /// </summary>
        protected override async void Loaded()
        {
            Result<ConfiguracaoNfseDTO> result =
                await (_controller as ConfiguracaoNfseController)?.GetByEmpresa();
            if (this.ProccessResult(result))
            {
                Entity = result.Value;
            }

            if (Entity == null)
            {
                Entity = new ConfiguracaoNfseDTO();
            }
        }

        protected override void SetEntity()
        {
            // Without an entity there is nothing to project, so the collections keep their
            // previous contents.
            if (Entity == null) return;

            // A null list on the DTO becomes an empty collection, so the bindings and the later
            // Add calls never act on null.
            Cnaes = new ObservableCollection<CnaeDTO>(Entity.Cnaes ?? new List<CnaeDTO>());

            foreach (CnaeDTO cnae in Cnaes)
            {
                // Marking a loaded CNAE as default reaches Cnae_PadraoChanged. Items added later
                // subscribe in AddCnae instead.
                cnae.PadraoChanged += Cnae_PadraoChanged;
            }

            Cnaes.FillItems();

            // Activities follow the same steps as CNAEs: wrap the list, subscribe to default
            // changes, refresh.
            AtividadesMunicipio = new ObservableCollection<AtividadeMunicipioDTO>(Entity.AtividadesMunicipio ?? new List<AtividadeMunicipioDTO>());
            foreach (AtividadeMunicipioDTO atividadeMunicipio in AtividadesMunicipio)
            {
                atividadeMunicipio.PadraoChanged += Atividade_PadraoChanged;
            }

            AtividadesMunicipio.FillItems();

            // Withholding clients have no default flag, so no handler is attached.
            ClientesRetencao = new ObservableCollection<ClienteRetencaoIssNfseDTO>(Entity.ClientesRetencao ?? new List<ClienteRetencaoIssNfseDTO>());
            ClientesRetencao.FillItems();

            // A new configuration starts in homologation with an undefined provider, RPS series 1
            // and batches of 30, for example.
            if (Entity.IsNew)
            {
                Entity.ProvedorNfse = ProvedorNfse.Indefinido;
                Entity.IdentificacaoAmbiente = Dominio.Enumerations.IdentificacaoAmbiente.Homologacao;
                Entity.RegimeEspecialTributacao = Dominio.Enumerations.RegimeEspecialTributacao.MicroempreendedorIndividual;
                Entity.ExigibilidadeIss = Dominio.Enumerations.ExigibilidadeIss.Exigivel;
                Entity.IncentivoFiscal = Dominio.Enumerations.IncentivoFiscal.NaoIncentivador;
                Entity.OptanteSimplesNacional = Dominio.Enumerations.OptanteSimplesNacional.SIM;
                Entity.SerieRps = 1;
                Entity.QuantidadeLote = 30;

                // Links are derived only for new records here. A loaded record keeps its stored
                // links until the provider or environment setter calls SetLinks.
                SetLinks();
            }

            // A null property name signals that every property changed, so each wrapper re-reads
            // from the new Entity.
            RaisePropertyChanged(null);
        }

        /// <summary>
        /// Keeps a single default CNAE. If A is the default and B is chosen, A is set false and
        /// saved, then B is set true and saved. Clearing comes before setting, so the server never
        /// receives two defaults.
        /// </summary>
        private async void Cnae_PadraoChanged(CnaeDTO cnae)
        {
            if (Entity == null) return;

            CnaeDTO cnaePadrao = Cnaes?.Where(x => x.Padrao == true)?.FirstOrDefault();
            if (cnaePadrao != null)
            {
                cnaePadrao.Padrao = false;
                await (_controller as ConfiguracaoNfseController).SaveCnae(new ConfiguracaoCnaeInfo { CnaeId = cnaePadrao.Id, ConfiguracaoId = Entity.Id, Padrao = false });
            }
            cnae.Padrao = true;
            await (_controller as ConfiguracaoNfseController).SaveCnae(new ConfiguracaoCnaeInfo { CnaeId = cnae.Id, ConfiguracaoId = Entity.Id, Padrao = true });
        }

        /// <summary>
        /// Same single-default rule as Cnae_PadraoChanged, applied to municipal activities through
        /// SaveAtividadeMunicipio.
        /// </summary>
        private async void Atividade_PadraoChanged(AtividadeMunicipioDTO atividade)
        {
            if (Entity == null) return;

            AtividadeMunicipioDTO atividadePadrao = AtividadesMunicipio?.Where(x => x.Padrao == true)?.FirstOrDefault();
            if (atividadePadrao != null)
            {
                atividadePadrao.Padrao = false;
                await (_controller as ConfiguracaoNfseController).SaveAtividadeMunicipio(new ConfiguracaoAtividadeMunicipioInfo { AtividadeMunicipioId = atividadePadrao.Id, ConfiguracaoId = Entity.Id, Padrao = false });
            }
            atividade.Padrao = true;
            await (_controller as ConfiguracaoNfseController).SaveAtividadeMunicipio(new ConfiguracaoAtividadeMunicipioInfo { AtividadeMunicipioId = atividade.Id, ConfiguracaoId = Entity.Id, Padrao = true });
        }

        /// <summary>
        /// Re-runs the server fetch, replacing Entity and any unsaved edits shown on screen.
        /// </summary>
        public override void Reload()
        {
            Loaded();
        }

        /// <summary>
        /// Passes the company address's city and UF, either possibly null, to the entity's own
        /// SetLinks. It then refreshes all bindings so the Link fields show what it produced.
        /// </summary>
        private void SetLinks()
        {
            Entity?.SetLinks(Session.Empresa?.Endereco?.Cidade, Session.Empresa?.Endereco?.UF);
            RaisePropertyChanged(null);
        }

        #region Properties

        #region Commands

        public RelayCommand AddCnaeCommand { get; set; }
        public RelayCommand<CnaeDTO> DeleteCnaeCommand { get; set; }
        public RelayCommand AddAtividadeMunicipioCommand { get; set; }
        public RelayCommand<AtividadeMunicipioDTO> DeleteAtividadeMunicipioCommand { get; set; }
        public RelayCommand AddClienteRetencaoCommand { get; set; }
        public RelayCommand<ClienteRetencaoIssNfseDTO> DeleteClienteRetencaoCommand { get; set; }

        /// <summary>
        /// A new configuration goes through Save first, before its Entity.Id is used to link the
        /// CNAE. Nothing happens if no CNAE is selected in the picker.
        /// </summary>
        private async void AddCnae()
        {
            if (Entity == null) return;
            if (Entity.IsNew) await Save();

            if (Cnae != null)
            {
                // A newly linked CNAE is not the default, but it subscribes so it can become one
                // later.
                Cnae.Padrao = false;
                Cnae.PadraoChanged += Cnae_PadraoChanged;
                // Padrao and Delete are left at their defaults, so this call adds a plain link.
                await (_controller as ConfiguracaoNfseController).SaveCnae(new ConfiguracaoCnaeInfo { CnaeId = Cnae.Id, ConfiguracaoId = Entity.Id });
                Cnaes?.Add(Cnae);
                // Clearing the selection resets the picker for the next addition.
                Cnae = null;
                Cnaes?.FillItems();
            }
        }

        /// <summary>
        /// Removal needs user confirmation. The server call goes out with Delete set before the row
        /// is removed locally.
        /// </summary>
        private async void DeleteCnae(CnaeDTO cnae)
        {
            if (cnae == null || Entity == null) return;
            if (cnae != null && DialogHelper.YesOrNo("Deseja realmente remover este CNAE?"))
            {
                await (_controller as ConfiguracaoNfseController)?.SaveCnae(new ConfiguracaoCnaeInfo { CnaeId = cnae.Id, ConfiguracaoId = Entity.Id, Delete = true });
                Cnaes?.Remove(cnae);
                Cnaes?.FillItems();
            }
        }

        /// <summary>
        /// Same steps as AddCnae: save a new configuration first, link the selected activity as
        /// non-default, subscribe it, add it locally and clear the picker.
        /// </summary>
        private async void AddAtividadeMunicipio()
        {
            if (Entity == null) return;
            if (Entity.IsNew) await Save();

            if (AtividadeMunicipio != null)
            {
                AtividadeMunicipio.Padrao = false;
                AtividadeMunicipio.PadraoChanged += Atividade_PadraoChanged;
                await (_controller as ConfiguracaoNfseController)?.SaveAtividadeMunicipio(new ConfiguracaoAtividadeMunicipioInfo { AtividadeMunicipioId = AtividadeMunicipio.Id, ConfiguracaoId = Entity.Id });
                AtividadesMunicipio?.Add(AtividadeMunicipio);
                AtividadeMunicipio = null;
                AtividadesMunicipio?.FillItems();
            }
        }

        /// <summary>
        /// Confirms with the user, sends the delete flag to the server, then drops the row from the
        /// local list.
        /// </summary>
        private async void DeleteAtividadeMunicipio(AtividadeMunicipioDTO atividadeMunicipio)
        {
            if (atividadeMunicipio == null || Entity == null) return;
            if (atividadeMunicipio != null && DialogHelper.YesOrNo("Deseja realmente remover esta Atividade?"))
            {
                await (_controller as ConfiguracaoNfseController)?.SaveAtividadeMunicipio(new ConfiguracaoAtividadeMunicipioInfo { AtividadeMunicipioId = atividadeMunicipio.Id, ConfiguracaoId = Entity.Id, Delete = true });
                AtividadesMunicipio?.Remove(atividadeMunicipio);
                AtividadesMunicipio?.FillItems();
            }
        }

        /// <summary>
        /// The row is stored with the responsible party currently held in responsavelRetencao. The
        /// local row is built from the selected client and that same value, so it matches what was
        /// sent.
        /// </summary>
        private async void AddClienteRetencao()
        {
            if (Entity == null) return;
            if (Entity.IsNew) await Save();

            if (ClienteRetencao != null)
            {
                await (_controller as ConfiguracaoNfseController)?.SaveConfiguracaoClienteRetencao(new ClienteRetencaoNfseInfo { ClienteId = ClienteRetencao.Id, ConfiguracaoId = Entity.Id, ResponsavelRetencao = responsavelRetencao });
                ClientesRetencao?.Add(new ClienteRetencaoIssNfseDTO { Cliente = ClienteRetencao, ResponsavelRetencao = responsavelRetencao });
                ClienteRetencao = null;
                ClientesRetencao?.FillItems();
            }
        }

        /// <summary>
        /// The client itself is required because the server call identifies the link by Cliente.Id.
        /// </summary>
        private async void DeleteClienteRetencao(ClienteRetencaoIssNfseDTO clienteRetencao)
        {
            if (clienteRetencao == null || clienteRetencao.Cliente == null || Entity == null) return;
            if (clienteRetencao != null && DialogHelper.YesOrNo("Deseja realmente remover este Cliente?"))
            {
                await (_controller as ConfiguracaoNfseController)?.SaveConfiguracaoClienteRetencao(new ClienteRetencaoNfseInfo { ClienteId = clienteRetencao.Cliente.Id, ConfiguracaoId = Entity.Id, Delete = true });
                ClientesRetencao?.Remove(clienteRetencao);
                ClientesRetencao?.FillItems();
            }
        }

        #endregion

        #region Lists

        public List<string> ListaProvedores { get; set; }
        /// <summary>
        /// The getter shows the provider's description. The setter parses it back and calls
        /// SetLinks, because the links depend on the provider. Like the other setters, it writes
        /// straight to Entity.
        /// </summary>
        public string Provedor
        {
            get => Entity?.ProvedorNfse.GetDescriptionFromEnum();
            set
            {
                Entity.ProvedorNfse = EnumExtensions.GetEnumFromDescription<ProvedorNfse>(value);
                RaisePropertyChanged();

                SetLinks();
            }
        }

        public List<string> ListaVersao { get; set; }
        /// <summary>
        /// Description wrapper for the NFS-e version. Unlike the provider, a change here leaves the
        /// links as they are.
        /// </summary>
        public string VersaoNfse
        {
            get => Entity?.VersaoNfse.GetDescriptionFromEnum();
            set
            {
                Entity.VersaoNfse = EnumExtensions.GetEnumFromDescription<VersaoNfse>(value);
                RaisePropertyChanged();
            }
        }

        public List<string> ListaAmbiente { get; set; }
        /// <summary>
        /// Changing the environment, for example from homologation to production, also recomputes
        /// the links through SetLinks.
        /// </summary>
        public string IdentificacaoAmbiente
        {
            get => Entity?.IdentificacaoAmbiente.GetDescriptionFromEnum();
            set
            {
                Entity.IdentificacaoAmbiente = EnumExtensions.GetEnumFromDescription<IdentificacaoAmbiente>(value);
                RaisePropertyChanged();

                SetLinks();
            }
        }

        /// <summary>
        /// Typed edits go straight to the entity, but SetLinks may overwrite them when the provider
        /// or environment changes.
        /// </summary>
        public string Link
        {
            get => Entity?.Link;
            set
            {
                Entity.Link = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same pass-through as Link, and subject to the same overwrite by SetLinks.
        /// </summary>
        public string LinkImprimirNfse
        {
            get => Entity?.LinkImprimirNfse;
            set
            {
                Entity.LinkImprimirNfse = value;
                RaisePropertyChanged();
            }
        }

        public string User
        {
            get => Entity?.User;
            set
            {
                Entity.User = value;
                RaisePropertyChanged();
            }
        }

        public string Password
        {
            get => Entity?.Password;
            set
            {
                Entity.Password = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The numeric wrappers read 0 while there is no Entity, so bound fields show 0 instead of
        /// blank.
        /// </summary>
        public decimal Aliquota
        {
            get => Entity?.Aliquota ?? 0;
            set
            {
                Entity.Aliquota = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Pass-through for the last batch number, read as 0 when there is no Entity.
        /// </summary>
        public int UltimoLote
        {
            get => Entity?.UltimoLote ?? 0;
            set
            {
                Entity.UltimoLote = value;
                RaisePropertyChanged();
            }
        }

        public int SerieRps
        {
            get => Entity?.SerieRps ?? 0;
            set
            {
                Entity.SerieRps = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Pass-through for the last RPS number, read as 0 when there is no Entity.
        /// </summary>
        public int UltimoRps
        {
            get => Entity?.UltimoRps ?? 0;
            set
            {
                Entity.UltimoRps = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Seeded with 30 for new configurations in SetEntity.
        /// </summary>
        public int QuantidadeLote
        {
            get => Entity?.QuantidadeLote ?? 0;
            set
            {
                Entity.QuantidadeLote = value;
                RaisePropertyChanged();
            }
        }

        public List<string> ListaExigibilidadeIss { get; set; }
        /// <summary>
        /// Description wrapper for ISS exigibility. A new record starts as Exigivel.
        /// </summary>
        public string ExigibilidadeIss
        {
            get => Entity?.ExigibilidadeIss.GetDescriptionFromEnum();
            set
            {
                Entity.ExigibilidadeIss = EnumExtensions.GetEnumFromDescription<ExigibilidadeIss>(value);
                RaisePropertyChanged();
            }
        }

        public List<string> ListaIncentivoFiscal { get; set; }
        /// <summary>
        /// Description wrapper for the fiscal incentive. A new record starts as NaoIncentivador.
        /// </summary>
        public string IncentivoFiscal
        {
            get => Entity?.IncentivoFiscal.GetDescriptionFromEnum();
            set
            {
                Entity.IncentivoFiscal = EnumExtensions.GetEnumFromDescription<IncentivoFiscal>(value);
                RaisePropertyChanged();
            }
        }

        public List<string> ListaOptanteSimplesNacional { get; set; }
        /// <summary>
        /// Description wrapper for the Simples Nacional option. A new record starts as SIM.
        /// </summary>
        public string OptanteSimplesNacional
        {
            get => Entity?.OptanteSimplesNacional.GetDescriptionFromEnum();
            set
            {
                Entity.OptanteSimplesNacional = EnumExtensions.GetEnumFromDescription<OptanteSimplesNacional>(value);
                RaisePropertyChanged();
            }
        }

        public List<string> ListaRegimeEspecialTributacao { get; set; }
        /// <summary>
        /// Description wrapper for the special tax regime. A new record starts as
        /// MicroempreendedorIndividual.
        /// </summary>
        public string RegimeEspecialTributacao
        {
            get => Entity?.RegimeEspecialTributacao.GetDescriptionFromEnum();
            set
            {
                Entity.RegimeEspecialTributacao = EnumExtensions.GetEnumFromDescription<RegimeEspecialTributacao>(value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Cnaes holds the configuration's linked CNAEs. Cnae is the picker selection that AddCnae
        /// consumes and clears.
        /// </summary>
        public ObservableCollection<CnaeDTO> Cnaes { get => cnaes; set { cnaes = value; RaisePropertyChanged(); } }
        public CnaeDTO Cnae { get => cnae; set { cnae = value; RaisePropertyChanged(); } }

        /// <summary>
        /// The activity collection and picker selection, used in the same way as Cnaes and Cnae.
        /// </summary>
        public ObservableCollection<AtividadeMunicipioDTO> AtividadesMunicipio { get => atividadesMunicipio; set { atividadesMunicipio = value; RaisePropertyChanged(); } }
        public AtividadeMunicipioDTO AtividadeMunicipio { get => atividadeMunicipio; set { atividadeMunicipio = value; RaisePropertyChanged(); } }

        public ObservableCollection<ClienteRetencaoIssNfseDTO> ClientesRetencao { get => clientesRetencao; set { clientesRetencao = value; RaisePropertyChanged(); } }
        /// <summary>
        /// The client chosen for the next withholding entry. AddClienteRetencao reads its Id and
        /// resets it to null.
        /// </summary>
        public ClienteDTO ClienteRetencao { get => clienteRetencao; set { clienteRetencao = value; RaisePropertyChanged(); } }
        public List<string> ListaResponsavelRetencao { get; set; }
        /// <summary>
        /// Kept in the view model rather than on Entity, because it applies to the next client
        /// added, not to the configuration.
        /// </summary>
        public string ResponsavelRetencao
        {
            get => responsavelRetencao.GetDescriptionFromEnum();
            set
            {
                responsavelRetencao = EnumExtensions.GetEnumFromDescription<ResponsavelRetencao>(value);
                RaisePropertyChanged();
            }
        }

        private ObservableCollection<CnaeDTO> cnaes;
        private CnaeDTO cnae;

        private ObservableCollection<AtividadeMunicipioDTO> atividadesMunicipio;
        private AtividadeMunicipioDTO atividadeMunicipio;

        private ObservableCollection<ClienteRetencaoIssNfseDTO> clientesRetencao;
        private ClienteDTO clienteRetencao;
        /// <summary>
        /// Set from the first description in the constructor and kept between additions until the
        /// user changes it.
        /// </summary>
        private ResponsavelRetencao responsavelRetencao;

        /// <summary>
        /// The financial entry type used for ISS, read from and written to Entity.
        /// </summary>
        public TipoLancamentoFinanceiroDTO TipoLancamentoIss
        {
            get => Entity?.TipoLancamentoIss;
            set
            {
                Entity.TipoLancamentoIss = value;
                RaisePropertyChanged();
            }
        }

        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroIss;
        /// <summary>
        /// Holds the filter built in the constructor. Replacing it raises a change notification so
        /// bound lookups see the new criteria.
        /// </summary>
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroIss
        {
            get => searchTipoLancamentoFinanceiroIss;
            set
            {
                searchTipoLancamentoFinanceiroIss = value;
                RaisePropertyChanged();
            }
        }

        #endregion
        #endregion
    }
}
