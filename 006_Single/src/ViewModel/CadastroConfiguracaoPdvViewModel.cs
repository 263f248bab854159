/*
 * Edits a point-of-sale configuration and keeps its option flags consistent with each other.
 * LoadedPdv fills the printer list from the installed printers and loads active configurations
 * filtered by the company's service flag; picking one from that list swaps it in as Entity.
 * Setters cascade: switching off an operation or changing a sale nature clears the natures and
 * NF-e/NFC-e choice that depend on it, and exclusive print and consumer options turn each other
 * off. Save prunes natures that no longer fit the sale type, stores local settings, persists the
 * entity when VisibilityPadrao allows, and publishes it to the session.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Single.ViewModel
{
    public class CadastroConfiguracaoPdvViewModel : CadastroBaseViewModel<ConfiguracaoPdvDTO>
    {
        /// <summary>
        /// Holds the active configurations shown for picking; LoadedPdv fills it, and it is null
        /// until then.
        /// </summary>
        private ObservableCollection<ConfiguracaoPdvDTO> configuracoes;
        private ConfiguracaoPdvDTO selectedConfiguracao;
        /// <summary>
        /// Holds installed printer names with a blank first entry; the chosen name lives in
        /// Session.Settings, not in the entity.
        /// </summary>
        private List<string> printers;

        public CadastroConfiguracaoPdvViewModel(ISessionService session) : base(session)
        {
            this.LoadedPdvCommand = new RelayCommand(this.LoadedPdv);
        }

        public override async Task<ConfiguracaoPdvDTO> Save()
        {
            // Regra: Se Servico, limpar netureza de movimento. Mal, limpar de servico
            if (this.Servico)
            {
                // Save depends on the order of these steps. The sale nature is cleared on the
                // entity directly, so NfeNfce keeps its value for the check further down.
                this.Entity.NaturezaVenda = null;
                this.NaturezaNfeNfce = null;
                this.NaturezaDevolucao = null;
                this.NaturezaOrcamento = null;
            }

            // Movimento and Servico both compare the same TipoVenda, so at most one of these two
            // blocks runs. Clearing NaturezaServicoVenda through its setter also clears
            // NaturezaServicoNfeNfce.
            if (this.Movimento)
            {
                this.NaturezaServicoNfeNfce = null;
                this.NaturezaServicoVenda = null;
                this.NaturezaServicoOrcamento = null;
            }

            // With NfeNfce off, neither NF-e/NFC-e nature is kept, whatever the sale type.
            if (!this.NfeNfce)
            {
                this.NaturezaNfeNfce = null;
                this.NaturezaServicoNfeNfce = null;
            }

            // Local settings, which hold the printer choice, are written on every save, even when
            // the entity itself is not persisted below.
            Helper.LocalFileHelper.SaveSettings(this.Session.Settings);

            // When VisibilityPadrao is false, the entity skips base.Save but is still handed to
            // SessionHelper and returned with its in-memory edits. When it is true, Entity is
            // replaced by what base.Save returns.
            if (this.VisibilityPadrao)
                this.Entity = await base.Save();

            Helper.SessionHelper.SetConfiguracaoPdv(this.Entity);
       
            return this.Entity;
        }

        #region Metodos

        public RelayCommand LoadedPdvCommand { get; set; }

        /// <summary>
        /// HasServico is computed from the session rather than stored, so a change notice is raised
        /// after the base load for bindings to read it again.
        /// </summary>
        protected override void Loaded()
        {
            base.Loaded();
            this.RaisePropertyChanged(nameof(this.HasServico));
        }

        private async void LoadedPdv()
        {
            this.Loaded();

            this.Printers = PrinterSettings.InstalledPrinters
                                .Cast<string>()
                                .ToList();

            // The empty string at index 0 offers a no-printer choice; with three installed
            // printers the list holds four names. Printer is raised after the list exists, so a
            // bound selector can match the saved name against it.
            this.Printers.Insert(0, string.Empty);
            this.RaisePropertyChanged(nameof(this.Printer));

            // The search is filtered by the company's service flag and by active status;
            // ProccessResult checks the result before it is used.
            Result<SearchedInfo<ConfiguracaoPdvDTO>> resultFavoritos = await this._controller.Search(new SearchConfiguracaoPdvInfo()
            {
                Servico = this.HasServico,
                Status = Dominio.Enumerations.SearchEntityStatus.Ativo
            });

            if (this.ProccessResult(resultFavoritos))
            {
                // A null item list becomes an empty collection, so after a successful search the
                // selector gets a collection rather than null.
                this.Configuracoes = new ObservableCollection<ConfiguracaoPdvDTO>(resultFavoritos.Value.Items ?? new List<ConfiguracaoPdvDTO>());
                // Pointing the selection at the current entity lets the list show it. The
                // SelectedConfiguracao setter then sees the value already in Entity and does not
                // reassign it.
                this.SelectedConfiguracao = this.Entity;
            }
        }

        protected override void SetTitle()
        {
            if (this.Entity?.IsNew ?? false)
                this.Title = "Novo Cadastro";
            else
                this.Title = this.Entity?.Descricao;
        }

        protected override void SetEntity()
        {
            base.SetEntity();

            // For a company with services, a load turns on Movimento unless the stored type is
            // Servico, which is kept as it is.
            if (this.HasServico && !this.Servico) this.Movimento = true;

            // These flags and texts are computed from the entity, so they are re-announced once it
            // is loaded.
            this.RaisePropertyChanged(nameof(this.Movimento));
            this.RaisePropertyChanged(nameof(this.Servico));
            this.RaisePropertyChanged(nameof(this.CanNfeNfce));
            this.RaisePropertyChanged(nameof(this.TextNfeNfce));
        }

        #endregion

        #region Propriedades

        public ObservableCollection<ConfiguracaoPdvDTO> Configuracoes
        {
            get => this.configuracoes;
            set
            {
                this.configuracoes = value;
                this.RaisePropertyChanged(nameof(this.Configuracoes));
            }
        }

        /// <summary>
        /// Choosing another item replaces Entity with that instance; null, or the instance already
        /// in Entity, leaves Entity untouched.
        /// </summary>
        public ConfiguracaoPdvDTO SelectedConfiguracao
        {
            get => this.selectedConfiguracao;
            set
            {
                this.selectedConfiguracao = value;
                this.RaisePropertyChanged(nameof(this.SelectedConfiguracao));

                if (value != null && value != this.Entity)
                {
                    this.Entity = value;
                }
            }
        }

        public string Descricao
        {
            get => this.Entity?.Descricao;
            set
            {
                this.Entity.Descricao = value;
                this.RaisePropertyChanged(nameof(this.Descricao));
            }
        }

        /// <summary>
        /// Only true writes TipoVenda; setting false leaves it as is, so the type changes only when
        /// the other option is set true.
        /// </summary>
        public bool Movimento
        {
            get => this.Entity?.TipoVenda == TipoVendaPdv.Movimento;
            set
            {
                if (value) this.Entity.TipoVenda = TipoVendaPdv.Movimento;
                this.RaisePropertyChanged(nameof(this.Movimento));
            }
        }

        /// <summary>
        /// This is false when the session has no company.
        /// </summary>
        public bool HasServico => this.Session.Empresa?.Servico ?? false;

        public bool Servico
        {
            get => this.Entity?.TipoVenda == TipoVendaPdv.Servico;
            set
            {
                if (value) this.Entity.TipoVenda = TipoVendaPdv.Servico;
                this.RaisePropertyChanged(nameof(this.Servico));
            }
        }

        public bool Venda
        {
            get => this.Entity?.Venda ?? false;
            set
            {
                this.Entity.Venda = value;
                // Turning sales off clears both sale natures through their setters. That in turn
                // clears NaturezaNfeNfce and NaturezaServicoNfeNfce and sets NfeNfce to false.
                if (!value)
                {
                    this.NaturezaVenda = null;
                    this.NaturezaServicoVenda = null;
                }
                this.RaisePropertyChanged(nameof(this.Venda));
            }
        }

        public bool Orcamento
        {
            get => this.Entity?.Orcamento ?? false;
            set
            {
                this.Entity.Orcamento = value;
                // Turning quotes off clears both quote natures; unlike Venda, this does not touch
                // the NF-e/NFC-e choice.
                if (!value)
                {
                    this.NaturezaOrcamento = null;
                    this.NaturezaServicoOrcamento = null;
                }
                this.RaisePropertyChanged(nameof(this.Orcamento));
            }
        }

        public bool Devolucao
        {
            get => this.Entity?.Devolucao ?? false;
            set
            {
                this.Entity.Devolucao = value;
                // Returns have only a goods nature, so there is no service return nature to clear.
                if (!value)
                {
                    this.NaturezaDevolucao = null;
                }
                this.RaisePropertyChanged(nameof(this.Devolucao));
            }
        }

        /// <summary>
        /// True when the sale nature is a fiscal operation, or when the service sale nature is
        /// fiscal and covers goods. For example, a service nature with Fiscal true but Mercadoria
        /// false gives false.
        /// </summary>
        public bool CanNfeNfce => (this.NaturezaVenda is not null && this.NaturezaVenda.OperacaoFiscal) ||
            (this.NaturezaServicoVenda is not null && this.NaturezaServicoVenda.Fiscal && this.NaturezaServicoVenda.Mercadoria);

        /// <summary>
        /// The label names the document opposite to the sale nature's model, as GetModeloOposto
        /// does: NFCe shows "NF-e", while NFe or no model shows "NFC-e".
        /// </summary>
        public string TextNfeNfce => this.ModeloDocumentoNaturezaNfeNfce == ModeloDocumentoFiscal.NFCe ? "NF-e" : "NFC-e";

        /// <summary>
        /// The goods sale nature wins when both qualify; the service nature's model comes from its
        /// NaturezaOperacao and is null when that is null.
        /// </summary>
        public ModeloDocumentoFiscal? ModeloDocumentoNaturezaNfeNfce
        {
            get
            {
                if (this.NaturezaVenda is not null && this.NaturezaVenda.OperacaoFiscal)
                    return this.NaturezaVenda.ModeloDocumentoFiscal;

                if (this.NaturezaServicoVenda is not null && this.NaturezaServicoVenda.Fiscal && this.NaturezaServicoVenda.Mercadoria)
                    return this.NaturezaServicoVenda.NaturezaOperacao?.ModeloDocumentoFiscal;

                return null;
            }
        }

        public bool NfeNfce
        {
            get => this.Entity?.NfeNfce ?? false;
            set
            {
                this.Entity.NfeNfce = value;
                this.RaisePropertyChanged(nameof(this.NfeNfce));
            }
        }

        // metodo para obter o modelo que gera o docuemnto fiscal oposto
        private ModeloDocumentoFiscal? GetModeloOposto(ModeloDocumentoFiscal? modeloDocumentoFiscal)
        {
            // NFCe maps to NFe and NFe to NFCe; null or any other model gives null, which sets the
            // model field of the filters below to null.
            if (modeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
                return ModeloDocumentoFiscal.NFe;

            if (modeloDocumentoFiscal == ModeloDocumentoFiscal.NFe)
                return ModeloDocumentoFiscal.NFCe;

            return null;
        }

        /// <summary>
        /// A fresh filter is built on each read, so it follows the current sale nature, and
        /// NaturezaVenda raises this property's notice so bindings pick it up. With an NFCe sale
        /// nature this searches fiscal, outgoing, active natures of model NFe.
        /// </summary>
        public SearchNaturezaOperacaoInfo SearchNaturezaOperacaoInfo => new SearchNaturezaOperacaoInfo()
        {
            Fiscal = true,
            Natureza = NaturezaMovimento.Saida,
            Status = Dominio.Enumerations.SearchEntityStatus.Ativo,
            ModelDocumentoFiscal = this.GetModeloOposto(this.ModeloDocumentoNaturezaNfeNfce),
        };

        /// <summary>
        /// Service natures get the same treatment, restricted to fiscal, active, goods-covering
        /// ones of the opposite model; NaturezaServicoVenda raises its notice.
        /// </summary>
        public SearchNaturezaServicoInfo SearchNaturezaServicoInfo => new SearchNaturezaServicoInfo()
        {
            Fiscal = true,
            Status = Dominio.Enumerations.SearchEntityStatus.Ativo,
            Mercadoria = true,
            ModeloDocumentoFiscal = this.GetModeloOposto(this.ModeloDocumentoNaturezaNfeNfce),
        };

        public NaturezaOperacaoDTO NaturezaNfeNfce
        {
            get => this.Entity?.NaturezaNfeNfce;
            set
            {
                this.Entity.NaturezaNfeNfce = value;
                this.RaisePropertyChanged(nameof(this.NaturezaNfeNfce));
            }
        }

        public NaturezaOperacaoDTO NaturezaVenda
        {
            get => this.Entity?.NaturezaVenda;
            set
            {
                this.Entity.NaturezaVenda = value;
                // A new sale nature may change the document model, so the NF-e/NFC-e nature and
                // flag are reset. The derived label, availability and search filter are then
                // re-announced.
                this.NaturezaNfeNfce = null;
                this.NfeNfce = false;
                this.RaisePropertyChanged(nameof(this.NaturezaVenda));
                this.RaisePropertyChanged(nameof(this.CanNfeNfce));
                this.RaisePropertyChanged(nameof(this.TextNfeNfce));
                this.RaisePropertyChanged(nameof(this.SearchNaturezaOperacaoInfo));
            }
        }

        public NaturezaOperacaoDTO NaturezaOrcamento
        {
            get => this.Entity?.NaturezaOrcamento;
            set
            {
                this.Entity.NaturezaOrcamento = value;
                this.RaisePropertyChanged(nameof(this.NaturezaOrcamento));
            }
        }

        public NaturezaOperacaoDTO NaturezaDevolucao
        {
            get => this.Entity?.NaturezaDevolucao;
            set
            {
                this.Entity.NaturezaDevolucao = value;
                this.RaisePropertyChanged(nameof(this.NaturezaDevolucao));
            }
        }

        public NaturezaServicoDTO NaturezaServicoNfeNfce
        {
            get => this.Entity?.NaturezaServicoNfeNfce;
            set
            {
                this.Entity.NaturezaServicoNfeNfce = value;
                this.RaisePropertyChanged(nameof(this.NaturezaServicoNfeNfce));
            }
        }

        public NaturezaServicoDTO NaturezaServicoVenda
        {
            get => this.Entity?.NaturezaServicoVenda;
            set
            {
                this.Entity.NaturezaServicoVenda = value;
                // Only the service NF-e/NFC-e nature is reset here; the NfeNfce flag is left as it
                // is.
                this.NaturezaServicoNfeNfce = null;

                this.RaisePropertyChanged(nameof(this.NaturezaServicoVenda));
                this.RaisePropertyChanged(nameof(this.CanNfeNfce));
                this.RaisePropertyChanged(nameof(this.TextNfeNfce));
                this.RaisePropertyChanged(nameof(this.SearchNaturezaServicoInfo));
            }
        }

        public NaturezaServicoDTO NaturezaServicoOrcamento
        {
            get => this.Entity?.NaturezaServicoOrcamento;
            set
            {
                this.Entity.NaturezaServicoOrcamento = value;
                this.RaisePropertyChanged(nameof(this.NaturezaServicoOrcamento));
            }
        }

        public bool ObrigarInformarConsumidor
        {
            get => this.Entity?.ObrigarInformarConsumidor ?? false;
            set
            {
                this.Entity.ObrigarInformarConsumidor = value;
                // Requiring a consumer switches off CPF on the note and credit for unidentified
                // consumers. Those setters act only on true, so setting them false here does not
                // call back into this one.
                if (value)
                {
                    this.CpfNota = false;
                    this.FiadoConsumidorNaoIdentificado = false;
                }
                this.RaisePropertyChanged(nameof(this.ObrigarInformarConsumidor));
            }
        }

        public bool ObrigarInformarVendedor
        {
            get => this.Entity?.ObrigarInformarVendedor ?? false;
            set
            {
                this.Entity.ObrigarInformarVendedor = value;
                this.RaisePropertyChanged(nameof(this.ObrigarInformarVendedor));
            }
        }

        public bool SolicitarUsuarioVenda
        {
            get => this.Entity?.SolicitarUsuarioVenda ?? false;
            set
            {
                this.Entity.SolicitarUsuarioVenda = value;
                this.RaisePropertyChanged(nameof(this.SolicitarUsuarioVenda));
            }
        }

        public bool FuncionarioUsuario
        {
            // Unlike its neighbours, this getter has no null check, so it needs Entity set.
            get => this.Entity.FuncionarioUsuario;
            set
            {
                this.Entity.FuncionarioUsuario = value;
                this.RaisePropertyChanged(nameof(this.FuncionarioUsuario));
            }
        }

        public bool PagamentosRecebimentos
        {
            get => this.Entity?.PagamentosRecebimentos ?? false;
            set
            {
                this.Entity.PagamentosRecebimentos = value;
                this.RaisePropertyChanged(nameof(this.PagamentosRecebimentos));
            }
        }

        public bool FiadoConsumidorNaoIdentificado
        {
            get => this.Entity?.FiadoConsumidorNaoIdentificado ?? false;
            set
            {
                this.Entity.FiadoConsumidorNaoIdentificado = value;

                // Credit for unidentified consumers and a required consumer exclude each other.
                if (value)
                {
                    this.ObrigarInformarConsumidor = false;
                }

                this.RaisePropertyChanged(nameof(this.FiadoConsumidorNaoIdentificado));
            }
        }

        public bool AlterarValorUnitario
        {
            get => this.Entity?.AlterarValorUnitario ?? false;
            set
            {
                this.Entity.AlterarValorUnitario = value;
                this.RaisePropertyChanged(nameof(this.AlterarValorUnitario));
            }
        }

        public bool CpfNota
        {
            get => this.Entity?.CpfNota ?? false;
            set
            {
                this.Entity.CpfNota = value;
                // CPF on the note also turns off the required-consumer option.
                if (value)
                {
                    this.ObrigarInformarConsumidor = false;
                }
                this.RaisePropertyChanged(nameof(this.CpfNota));
            }
        }

        public bool ImprimirDuasViasPagamentoRecebimento
        {
            get => this.Entity?.ImprimirDuasViasPagamentoRecebimento ?? false;
            set
            {
                this.Entity.ImprimirDuasViasPagamentoRecebimento = value;
                this.RaisePropertyChanged(nameof(this.ImprimirDuasViasPagamentoRecebimento));
            }
        }

        public bool ImprimirDuasViasCupom
        {
            get => this.Entity?.ImprimirDuasViasCupom ?? false;
            set
            {
                this.Entity.ImprimirDuasViasCupom = value;
                // Printing two copies and not printing are exclusive; NaoImprimirCupom set true in
                // turn clears both this and PerguntarImprimirCupom.
                if (value)
                {
                    this.NaoImprimirCupom = false;
                }
                this.RaisePropertyChanged(nameof(this.ImprimirDuasViasCupom));
            }
        }

        public bool NaoImprimirCupom
        {
            get => this.Entity?.NaoImprimirCupom ?? false;
            set
            {
                this.Entity.NaoImprimirCupom = value;
                // Not printing excludes asking and two copies; each of those setters acts only on
                // true, so clearing them here causes no loop.
                if (value)
                {
                    this.PerguntarImprimirCupom = false;
                    this.ImprimirDuasViasCupom = false;
                }
                this.RaisePropertyChanged(nameof(this.NaoImprimirCupom));
            }
        }

        public bool PerguntarImprimirCupom
        {
            get => this.Entity?.PerguntarImprimirCupom ?? false;
            set
            {
                this.Entity.PerguntarImprimirCupom = value;
                // Asking whether to print turns off not printing, but leaves two copies as set.
                if (value)
                {
                    this.NaoImprimirCupom = false;
                }
                this.RaisePropertyChanged(nameof(this.PerguntarImprimirCupom));
            }
        }

        public bool ImprimirRelatorioProdutoCaixa
        {
            get => this.Entity?.ImprimirRelatorioProdutoCaixa ?? false;
            set
            {
                this.Entity.ImprimirRelatorioProdutoCaixa = value;
                this.RaisePropertyChanged(nameof(this.ImprimirRelatorioProdutoCaixa));
            }
        }

        public List<string> Printers
        {
            get => this.printers;
            set
            {
                this.printers = value;
                this.RaisePropertyChanged(nameof(this.Printers));
            }
        }

        public string Printer
        {
            // The printer is kept in Session.Settings, not in the entity. Writes are dropped when
            // Settings is null, and Save stores the value via SaveSettings.
            get => this.Session.Settings?.Printer;
            set
            {
                if (this.Session.Settings == null)
                    return;

                this.Session.Settings.Printer = value;
                this.RaisePropertyChanged(nameof(this.Printer));
            }
        }

        #endregion
    }
}
