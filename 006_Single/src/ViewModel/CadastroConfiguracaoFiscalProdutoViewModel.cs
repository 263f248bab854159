/*
 * Edits a product tax configuration: a description, eight CFOP slots and the ICMS, PIS/COFINS and
 * IPI tax settings, each exposed as a property that writes through to Entity. Each CFOP slot has
 * its own command. That command's handler calls SelectEntity with the target property name and a
 * CFOP search filtered by movement direction, so each slot is searched with an entry or exit
 * filter. Loaded decides whether the form opens in inserting mode.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Services;
using System;
using System.Collections.Generic;

namespace Single.ViewModel
{
    public class CadastroConfiguracaoFiscalProdutoViewModel : CadastroBaseViewModel<ConfiguracaoFiscalProdutoDTO>
    {
        /// <summary>
        /// There is one RelayCommand per CFOP slot, each bound to the handler that names that
        /// slot's property; a new slot needs its own property, handler and command.
        /// </summary>
        public CadastroConfiguracaoFiscalProdutoViewModel(ISessionService session) : base(session)
        {
            this.SelectCfopEntradaCommand = new RelayCommand(this.SelectCfopEntrada);
            this.SelectCfopSaidaCommand = new RelayCommand(this.SelectCfopSaida);
            this.SelectCfopEntradaInterestadualCommand = new RelayCommand(this.SelectCfopEntradaInterestadual);
            this.SelectCfopSaidaInterestadualCommand = new RelayCommand(this.SelectCfopSaidaInterestadual);
            this.SelectCfopDevolucaoCompraCommand = new RelayCommand(this.SelectCfopDevolucaoCompra);
            this.SelectCfopDevolucaoVendaCommand = new RelayCommand(this.SelectCfopDevolucaoVenda);
            this.SelectCfopDevolucaoCompraInterestadualCommand = new RelayCommand(this.SelectCfopDevolucaoCompraInterestadual);
            this.SelectCfopDevolucaoVendaInterestadualCommand = new RelayCommand(this.SelectCfopDevolucaoVendaInterestadual);
        }

        /// <summary>
        /// Loaded overrides the base routine without calling it, so only the title and Inserting
        /// flag are set here. Inserting is true for a new entity and also for one whose Padrao is
        /// true, with a null Padrao counting as false. Entity must be set first, since Padrao is
        /// read without a null check.
        /// </summary>
        protected override void Loaded()
        {
            this.SetTitle();
            this.Inserting = this.Entity?.IsNew ?? false;

            if (this.Entity.Padrao.GetValueOrDefault())
                this.Inserting = true;
        }

        /// <summary>
        /// A new entity shows a fixed title; otherwise the description is used, which is null when
        /// Entity is null.
        /// </summary>
        protected override void SetTitle()
        {
            if (this.Entity?.IsNew ?? false)
                this.Title = "Novo Cadastro";
            else
                this.Title = this.Entity?.Descricao;
        }

        public RelayCommand SelectCfopSaidaCommand { get; set; }
        public RelayCommand SelectCfopEntradaCommand { get; set; }

        public RelayCommand SelectCfopSaidaInterestadualCommand { get; set; }
        public RelayCommand SelectCfopEntradaInterestadualCommand { get; set; }

        public RelayCommand SelectCfopDevolucaoCompraCommand { get; set; }
        public RelayCommand SelectCfopDevolucaoVendaCommand { get; set; }

        public RelayCommand SelectCfopDevolucaoCompraInterestadualCommand { get; set; }
        public RelayCommand SelectCfopDevolucaoVendaInterestadualCommand { get; set; }

        /// <summary>
        /// The property name is passed through nameof, so renaming a CFOP property keeps the
        /// handler in step; the filter restricts the search to exit-nature CFOPs.
        /// </summary>
        private void SelectCfopSaida() => this.SelectEntity<CfopDTO>(nameof(this.CfopSaida), new SearchCfopInfo { NaturezaMovimento = NaturezaMovimento.Saida, });

        private void SelectCfopEntrada() => this.SelectEntity<CfopDTO>(nameof(this.CfopEntrada), new SearchCfopInfo { NaturezaMovimento = NaturezaMovimento.Entrada });

        /// <summary>
        /// The interstate handlers use the same direction filters as their local counterparts;
        /// nothing in the filter separates interstate codes.
        /// </summary>
        private void SelectCfopSaidaInterestadual() => this.SelectEntity<CfopDTO>(nameof(this.CfopSaidaInterestadual), new SearchCfopInfo { NaturezaMovimento = NaturezaMovimento.Saida });

        private void SelectCfopEntradaInterestadual() => this.SelectEntity<CfopDTO>(nameof(this.CfopEntradaInterestadual), new SearchCfopInfo { NaturezaMovimento = NaturezaMovimento.Entrada });

        /// <summary>
        /// Returns search in the opposite direction: a purchase return searches exit CFOPs and a
        /// sales return searches entry CFOPs. The interstate return handlers below follow the same
        /// split.
        /// </summary>
        private void SelectCfopDevolucaoCompra() => this.SelectEntity<CfopDTO>(nameof(this.CfopDevolucaoCompra), new SearchCfopInfo { NaturezaMovimento = NaturezaMovimento.Saida });

        private void SelectCfopDevolucaoVenda() => this.SelectEntity<CfopDTO>(nameof(this.CfopDevolucaoVenda), new SearchCfopInfo { NaturezaMovimento = NaturezaMovimento.Entrada });

        private void SelectCfopDevolucaoCompraInterestadual() => this.SelectEntity<CfopDTO>(nameof(this.CfopDevolucaoCompraInterestadual), new SearchCfopInfo { NaturezaMovimento = NaturezaMovimento.Saida });

        private void SelectCfopDevolucaoVendaInterestadual() => this.SelectEntity<CfopDTO>(nameof(this.CfopDevolucaoVendaInterestadual), new SearchCfopInfo { NaturezaMovimento = NaturezaMovimento.Entrada });

        /// <summary>
        /// Like every property below, this reads and writes Entity without a null check and raises
        /// a change notice under its own name after writing.
        /// </summary>
        public string Descricao
        {
            get => this.Entity.Descricao;
            set
            {
                this.Entity.Descricao = value;
                this.RaisePropertyChanged(nameof(this.Descricao));
            }
        }

        /// <summary>
        /// The CFOP properties are the targets the Select handlers name, so their names must match
        /// the strings produced by nameof in those handlers.
        /// </summary>
        public CfopDTO CfopSaida
        {
            get => this.Entity.CfopSaida;
            set
            {
                this.Entity.CfopSaida = value;
                this.RaisePropertyChanged(nameof(this.CfopSaida));
            }
        }

        public CfopDTO CfopEntrada
        {
            get => this.Entity.CfopEntrada;
            set
            {
                this.Entity.CfopEntrada = value;
                this.RaisePropertyChanged(nameof(this.CfopEntrada));
            }
        }

        public CfopDTO CfopSaidaInterestadual
        {
            get => this.Entity.CfopSaidaInterestadual;
            set
            {
                this.Entity.CfopSaidaInterestadual = value;
                this.RaisePropertyChanged(nameof(this.CfopSaidaInterestadual));
            }
        }

        public CfopDTO CfopEntradaInterestadual
        {
            get => this.Entity.CfopEntradaInterestadual;
            set
            {
                this.Entity.CfopEntradaInterestadual = value;
                this.RaisePropertyChanged(nameof(this.CfopEntradaInterestadual));
            }
        }

        public CfopDTO CfopDevolucaoVenda
        {
            get => this.Entity.CfopDevolucaoVenda;
            set
            {
                this.Entity.CfopDevolucaoVenda = value;
                this.RaisePropertyChanged(nameof(this.CfopDevolucaoVenda));
            }
        }

        public CfopDTO CfopDevolucaoCompra
        {
            get => this.Entity.CfopDevolucaoCompra;
            set
            {
                this.Entity.CfopDevolucaoCompra = value;
                this.RaisePropertyChanged(nameof(this.CfopDevolucaoCompra));
            }
        }

        public CfopDTO CfopDevolucaoCompraInterestadual
        {
            get => this.Entity.CfopDevolucaoCompraInterestadual;
            set
            {
                this.Entity.CfopDevolucaoCompraInterestadual = value;
                this.RaisePropertyChanged(nameof(this.CfopDevolucaoCompraInterestadual));
            }
        }

        public CfopDTO CfopDevolucaoVendaInterestadual
        {
            get => this.Entity.CfopDevolucaoVendaInterestadual;
            set
            {
                this.Entity.CfopDevolucaoVendaInterestadual = value;
                this.RaisePropertyChanged(nameof(this.CfopDevolucaoVendaInterestadual));
            }
        }

        /// <summary>
        /// The three tax sections are whole objects swapped in as a unit; changes made inside them
        /// raise no notice from this class.
        /// </summary>
        public TributacaoICMSDTO TributacaoICMS
        {
            get => this.Entity.TributacaoICMS;
            set
            {
                this.Entity.TributacaoICMS = value;
                this.RaisePropertyChanged(nameof(this.TributacaoICMS));
            }
        }

        public TributacaoPISCOFINSDTO TributacaoPISCOFINS
        {
            get => this.Entity.TributacaoPISCOFINS;
            set
            {
                this.Entity.TributacaoPISCOFINS = value;
                this.RaisePropertyChanged(nameof(this.TributacaoPISCOFINS));
            }
        }

        public TributacaoIPIDTO TributacaoIPI
        {
            get => this.Entity.TributacaoIPI;
            set
            {
                this.Entity.TributacaoIPI = value;
                this.RaisePropertyChanged(nameof(this.TributacaoIPI));
            }
        }
    }
}
