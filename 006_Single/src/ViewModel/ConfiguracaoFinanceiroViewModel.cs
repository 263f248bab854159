/*
 * Backs a WPF settings screen that edits a single financial-configuration DTO, which it loads
 * through the controller's GetByEmpresa call and replaces with a new empty DTO when nothing comes
 * back. Most public properties pass straight through to a field of Entity and raise change
 * notification, so the bound DTO is edited in place and sent on as is. Beside each selectable
 * entry type or title nature sits a filter object, built once in the constructor, that fixes which
 * candidates that field offers. Entity must be set before those getters run, because all but one
 * of them read it without a null check.
 */
using ApiClient.Controllers;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Services;
using System.Windows;

namespace Single.ViewModel
{
    /// <summary>
    /// Sits on the shared create/edit base, using its Entity, _controller and RaisePropertyChanged,
    /// but loads one existing record instead of editing a record picked from a list.
    /// </summary>
    public class ConfiguracaoFinanceiroViewModel : CadastroBaseViewModel<Dominio.DTO.ConfiguracaoFinanceiroDTO>
    {
        /// <summary>
        /// Builds every lookup filter up front so that bindings to the Search properties never see
        /// null. Entity is not loaded here; that waits for Loaded, so the DTO pass-through
        /// properties are not ready yet.
        /// </summary>
        public ConfiguracaoFinanceiroViewModel(ISessionService session)
            : base(session)
        {
            // The credit-card bill nature lookup is the only one built on
            // SearchNaturezaTituloInfo. It keeps the same Page 1, Take 50, active-only base as the
            // entry-type filters and narrows to TipoTitulo.Pagar.
            SearchNaturezaTituloFaturaCartaoCorporativo = new SearchNaturezaTituloInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                TipoTitulo = TipoTitulo.Pagar,
            };
            // Bill payment choices are bank-account entry types in the debit direction, the same
            // filter the payable interest and fee fields use below.
            SearchTipoLancamentoFinanceiroPagamentoFatura = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.ContaBancaria,
                TipoLancamento = TipoLancamento.Debito
            };
            // Interest and late-fee lookups are limited to current-account types. The receivable
            // ones filter on credit entries and the payable ones on debit entries.
            SearchTipoLancamentoFinanceiroJurosAReceber = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.ContaBancaria,
                TipoLancamento = TipoLancamento.Credito
            };
            // Mirror of the receivable filter above with TipoLancamento.Debito, so the two
            // interest fields never offer the same candidates.
            SearchTipoLancamentoFinanceiroJurosAPagar = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.ContaBancaria,
                TipoLancamento = TipoLancamento.Debito
            };
            SearchTipoLancamentoFinanceiroMoraAReceber = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.ContaBancaria,
                TipoLancamento = TipoLancamento.Credito
            };
            SearchTipoLancamentoFinanceiroMoraAPagar = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.ContaBancaria,
                TipoLancamento = TipoLancamento.Debito
            };
            // The card-administrator fee and the boleto fee below share one filter: bank-account
            // scope in the debit direction.
            SearchTipoLancamentoFinanceiroTaxaAdministradora = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.ContaBancaria,
                TipoLancamento = TipoLancamento.Debito
            };
            SearchTipoLancamentoFinanceiroTarifaBoleto = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.ContaBancaria,
                TipoLancamento = TipoLancamento.Debito
            };
            // From here on, the opening and closing balance, sangria, suprimento and wallet
            // transfer filters switch the scope to OperacaoFinanceiraCom.Carteira. Credit fields
            // get Credito and debit fields get Debito.
            SearchTipoLancamentoFinanceiroCreditoSaldoInicial = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.Carteira,
                TipoLancamento = TipoLancamento.Credito
            };
            SearchTipoLancamentoFinanceiroDebitoSaldoInicial = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.Carteira,
                TipoLancamento = TipoLancamento.Debito
            };
            SearchTipoLancamentoFinanceiroCreditoSaldoFinal = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.Carteira,
                TipoLancamento = TipoLancamento.Credito
            };
            SearchTipoLancamentoFinanceiroDebitoSaldoFinal = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.Carteira,
                TipoLancamento = TipoLancamento.Debito
            };
            // Sangria takes Carteira with Debito, while suprimento just below takes Carteira with
            // Credito. The two form opposite directions on the same scope.
            SearchTipoLancamentoFinanceiroSangria = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.Carteira,
                TipoLancamento = TipoLancamento.Debito
            };
            SearchTipoLancamentoFinanceiroSuprimento = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.Carteira,
                TipoLancamento = TipoLancamento.Credito
            };
            // A wallet transfer is split into an origin side filtered to Debito and a destination
            // side filtered to Credito.
            SearchTipoLancamentoFinanceiroOrigemCarteira = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.Carteira,
                TipoLancamento = TipoLancamento.Debito
            };
            SearchTipoLancamentoFinanceiroDestinoCarteira = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.Carteira,
                TipoLancamento = TipoLancamento.Credito
            };
            // Account transfers widen the scope to OperacaoFinanceiraCom.Ambos rather than
            // ContaBancaria, and keep the same debit-origin and credit-destination split used for
            // wallets.
            SearchTipoLancamentoFinanceiroOrigemConta = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.Ambos,
                TipoLancamento = TipoLancamento.Debito
            };
            // Credit side of the account transfer pair. Changing only one side of a pair would let
            // both sides offer the same direction.
            SearchTipoLancamentoFinanceiroDestinoConta = new SearchTipoLancamentoFinanceiroInfo
            {
                Page = 1,
                Take = 50,
                Status = SearchEntityStatus.Ativo,
                OperacaoFinanceiraCom = OperacaoFinanceiraCom.Ambos,
                TipoLancamento = TipoLancamento.Credito
            };
        }
        /// <summary>
        /// async void, so whoever calls it cannot await it or catch its exceptions. Entity stays at
        /// its previous value until the await completes.
        /// </summary>
        protected override async void Loaded()
        {
            // The base _controller is cast to ConfiguracaoFinanceiroController to reach
            // GetByEmpresa, which takes no id. The record is chosen by the controller, not by this
            // view model.
            var result = await(_controller as ConfiguracaoFinanceiroController).GetByEmpresa();
            Entity = result.Value;
            // When the call returns no value, a blank DTO is used, so the screen opens empty
            // instead of with a null Entity. A later save then goes out as a new record.
            if (Entity == null)
            {
                Entity = new();
            }
        }
        /// <summary>
        /// Reload repeats the first load, which discards any unsaved edits on Entity and replaces
        /// it with the stored record or a fresh DTO.
        /// </summary>
        public override void Reload()
        {
            // Not awaited, because Loaded is async void. Reload returns before the new data is in
            // place.
            Loaded();
        }
        /// <summary>
        /// Instead of notifying property by property, this refreshes the whole screen whenever the
        /// entity is set. It does nothing while Entity is null.
        /// </summary>
        protected override void SetEntity()
        {
            if (Entity == null) return;
            // A null property name is the INotifyPropertyChanged convention for all properties
            // changed, so every binding below is read again from the new Entity.
            RaisePropertyChanged(null);
        }
        #region tipolancamentojuros
        /// <summary>
        /// Pass-through to the DTO field. The filter that pairs with it is
        /// SearchTipoLancamentoFinanceiroJurosAReceber.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroJurosAReceber
        {
            // This getter alone uses ?., so it yields null while Entity is unset. The setter still
            // needs a non-null Entity.
            get => Entity?.TipoLancamentoFinanceiroJurosAReceber;
            set
            {
                // The value goes straight into the DTO, so it is saved with Entity without any
                // copy step.
                Entity.TipoLancamentoFinanceiroJurosAReceber = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Exposes the filter built in the constructor. Replacing it raises notification so that
        /// bound consumers pick up the new filter object.
        /// </summary>
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroJurosAReceber
        {
            get => searchTipoLancamentoFinanceiroJurosAReceber;
            set
            {
                searchTipoLancamentoFinanceiroJurosAReceber = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroJurosAReceber;
        /// <summary>
        /// Payable interest pass-through. Unlike the receivable getter, it reads Entity directly
        /// and needs Loaded to have set it.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroJurosAPagar
        {
            get => Entity.TipoLancamentoFinanceiroJurosAPagar;
            set
            {
                Entity.TipoLancamentoFinanceiroJurosAPagar = value;
                RaisePropertyChanged();
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroJurosAPagar
        {
            get => searchTipoLancamentoFinanceiroJurosAPagar;
            set
            {
                searchTipoLancamentoFinanceiroJurosAPagar = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroJurosAPagar;
        #endregion
        #region tipolancamentomora
        /// <summary>
        /// Late-fee receivable pass-through, paired with the Credito filter set up in the
        /// constructor.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroMoraAReceber
        {
            get => Entity.TipoLancamentoFinanceiroMoraAReceber;
            set
            {
                Entity.TipoLancamentoFinanceiroMoraAReceber = value;
                RaisePropertyChanged();
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroMoraAReceber
        {
            get => searchTipoLancamentoFinanceiroMoraAReceber;
            set
            {
                searchTipoLancamentoFinanceiroMoraAReceber = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroMoraAReceber;
        /// <summary>
        /// Late-fee payable pass-through, paired with the Debito filter.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroMoraAPagar
        {
            get => Entity.TipoLancamentoFinanceiroMoraAPagar;
            set
            {
                Entity.TipoLancamentoFinanceiroMoraAPagar = value;
                RaisePropertyChanged();
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroMoraAPagar
        {
            get => searchTipoLancamentoFinanceiroMoraAPagar;
            set
            {
                searchTipoLancamentoFinanceiroMoraAPagar = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroMoraAPagar;
        #endregion
        #region tipolancamentotaxaadm
        /// <summary>
        /// A plain flag on the DTO with no lookup filter. It is kept next to the card-administrator
        /// fee entry type it relates to.
        /// </summary>
        public bool DescontarTaxaTituloAdministradora
        {
            get => Entity.DescontarTaxaTituloAdministradora;
            set
            {
                Entity.DescontarTaxaTituloAdministradora = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Entry type for the card-administrator fee, chosen through the bank-account debit filter
        /// below.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroTaxaAdministradora
        {
            get => Entity.TipoLancamentoFinanceiroTaxaAdministradora;
            set
            {
                Entity.TipoLancamentoFinanceiroTaxaAdministradora = value;
                RaisePropertyChanged();
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroTaxaAdministradora
        {
            get => searchTipoLancamentoFinanceiroTaxaAdministradora;
            set
            {
                searchTipoLancamentoFinanceiroTaxaAdministradora = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroTaxaAdministradora;
        #endregion
        #region tipolancamentotarifaboleto
        /// <summary>
        /// Entry type for the boleto fee. It shares its filter settings with the administrator fee
        /// but has a separate filter instance, so changing one does not change the other.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroTarifaBoleto
        {
            get => Entity.TipoLancamentoFinanceiroTarifaBoleto;
            set
            {
                Entity.TipoLancamentoFinanceiroTarifaBoleto = value;
                RaisePropertyChanged();
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroTarifaBoleto
        {
            get => searchTipoLancamentoFinanceiroTarifaBoleto;
            set
            {
                searchTipoLancamentoFinanceiroTarifaBoleto = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroTarifaBoleto;
        #endregion
        #region tipolancamentosaldo
        /// <summary>
        /// The four balance properties all write separate DTO fields. Credit and debit must each
        /// match their own Credito or Debito filter from the constructor.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroCreditoSaldoInicial
        {
            get => Entity.TipoLancamentoFinanceiroCreditoSaldoInicial;
            set
            {
                Entity.TipoLancamentoFinanceiroCreditoSaldoInicial = value;
                RaisePropertyChanged();
            }
        }
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroDebitoSaldoInicial
        {
            get => Entity.TipoLancamentoFinanceiroDebitoSaldoInicial;
            set
            {
                Entity.TipoLancamentoFinanceiroDebitoSaldoInicial = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Closing-balance credit entry, alongside the opening-balance pair and the closing debit
        /// below.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroCreditoSaldoFinal
        {
            get => Entity.TipoLancamentoFinanceiroCreditoSaldoFinal;
            set
            {
                Entity.TipoLancamentoFinanceiroCreditoSaldoFinal = value;
                RaisePropertyChanged();
            }
        }
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroDebitoSaldoFinal
        {
            get => Entity.TipoLancamentoFinanceiroDebitoSaldoFinal;
            set
            {
                Entity.TipoLancamentoFinanceiroDebitoSaldoFinal = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Each balance filter is its own instance even where settings match, so editing one leaves
        /// the others as they are.
        /// </summary>
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroCreditoSaldoInicial
        {
            get => searchTipoLancamentoFinanceiroCreditoSaldoInicial;
            set
            {
                searchTipoLancamentoFinanceiroCreditoSaldoInicial = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroCreditoSaldoInicial;
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroDebitoSaldoInicial
        {
            get => searchTipoLancamentoFinanceiroDebitoSaldoInicial;
            set
            {
                searchTipoLancamentoFinanceiroDebitoSaldoInicial = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroDebitoSaldoInicial;
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroCreditoSaldoFinal
        {
            get => searchTipoLancamentoFinanceiroCreditoSaldoFinal;
            set
            {
                searchTipoLancamentoFinanceiroCreditoSaldoFinal = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroCreditoSaldoFinal;
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroDebitoSaldoFinal
        {
            get => searchTipoLancamentoFinanceiroDebitoSaldoFinal;
            set
            {
                searchTipoLancamentoFinanceiroDebitoSaldoFinal = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroDebitoSaldoFinal;
        #endregion
        #region tipolancamentosangria
        /// <summary>
        /// Sangria entry type, paired with the wallet debit filter.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroSangria
        {
            get => Entity.TipoLancamentoFinanceiroSangria;
            set
            {
                Entity.TipoLancamentoFinanceiroSangria = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Filter for the sangria lookup, limited to wallet scope in the debit direction.
        /// </summary>
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroSangria
        {
            get => searchTipoLancamentoFinanceiroSangria;
            set
            {
                searchTipoLancamentoFinanceiroSangria = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroSangria;
        #endregion
        #region tipolancamentosuprimento
        /// <summary>
        /// Suprimento entry type, the credit counterpart to sangria on the wallet.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroSuprimento
        {
            get => Entity.TipoLancamentoFinanceiroSuprimento;
            set
            {
                Entity.TipoLancamentoFinanceiroSuprimento = value;
                RaisePropertyChanged();
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroSuprimento
        {
            get => searchTipoLancamentoFinanceiroSuprimento;
            set
            {
                searchTipoLancamentoFinanceiroSuprimento = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroSuprimento;
        #endregion
        #region tipolancamentotransferencia
        /// <summary>
        /// The view model name leaves out "Transferencia" while the DTO field keeps it. Bindings
        /// use the shorter name and the DTO field uses the longer one.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroOrigemCarteira
        {
            // Maps to the wallet transfer origin field of the DTO.
            get => Entity.TipoLancamentoFinanceiroTransferenciaOrigemCarteira;
            set
            {
                Entity.TipoLancamentoFinanceiroTransferenciaOrigemCarteira = value;
                RaisePropertyChanged();
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroOrigemCarteira
        {
            get => searchTipoLancamentoFinanceiroOrigemCarteira;
            set
            {
                searchTipoLancamentoFinanceiroOrigemCarteira = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroOrigemCarteira;
        /// <summary>
        /// Destination side of the wallet transfer, stored in
        /// TipoLancamentoFinanceiroTransferenciaDestinoCarteira.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroDestinoCarteira
        {
            get => Entity.TipoLancamentoFinanceiroTransferenciaDestinoCarteira;
            set
            {
                Entity.TipoLancamentoFinanceiroTransferenciaDestinoCarteira = value;
                RaisePropertyChanged();
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroDestinoCarteira
        {
            get => searchTipoLancamentoFinanceiroDestinoCarteira;
            set
            {
                searchTipoLancamentoFinanceiroDestinoCarteira = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroDestinoCarteira;
        /// <summary>
        /// Origin side of the account transfer, whose filter uses the Ambos scope.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroOrigemConta
        {
            // Stored in the DTO's TransferenciaOrigemConta field, again under a different name
            // than the property.
            get => Entity.TipoLancamentoFinanceiroTransferenciaOrigemConta;
            set
            {
                Entity.TipoLancamentoFinanceiroTransferenciaOrigemConta = value;
                RaisePropertyChanged();
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroOrigemConta
        {
            get => searchTipoLancamentoFinanceiroOrigemConta;
            set
            {
                searchTipoLancamentoFinanceiroOrigemConta = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroOrigemConta;
        /// <summary>
        /// Destination side of the account transfer, stored in TransferenciaDestinoConta with a
        /// Credito filter.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroDestinoConta
        {
            get => Entity.TipoLancamentoFinanceiroTransferenciaDestinoConta;
            set
            {
                Entity.TipoLancamentoFinanceiroTransferenciaDestinoConta = value;
                RaisePropertyChanged();
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroDestinoConta
        {
            get => searchTipoLancamentoFinanceiroDestinoConta;
            set
            {
                searchTipoLancamentoFinanceiroDestinoConta = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroDestinoConta;
        #endregion
        #region carteira padrao
        /// <summary>
        /// Default wallet taken from the DTO. The constructor builds no filter for it, so whatever
        /// picks it is not narrowed here.
        /// </summary>
        public Dominio.DTO.CarteiraDTO CarteiraPadrao
        {
            get => Entity.CarteiraPadrao;
            set
            {
                Entity.CarteiraPadrao = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        #region natureza e lançamento da fatura do cartão corporativo
        /// <summary>
        /// Nature of the credit-card bill title, picked through the Pagar-only nature filter.
        /// </summary>
        public Dominio.DTO.NaturezaTituloDTO NaturezaTituloFaturaCartaoCorporativo
        {
            get => Entity.NaturezaTituloFaturaCartaoCorporativo;
            set
            {
                Entity.NaturezaTituloFaturaCartaoCorporativo = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The only SearchNaturezaTituloInfo property. Its filter works on title natures, not on
        /// entry types.
        /// </summary>
        public SearchNaturezaTituloInfo SearchNaturezaTituloFaturaCartaoCorporativo
        {
            get => searchNaturezaTituloFaturaCartaoCorporativo;
            set
            {
                searchNaturezaTituloFaturaCartaoCorporativo = value;
                RaisePropertyChanged();
            }
        }
        private SearchNaturezaTituloInfo searchNaturezaTituloFaturaCartaoCorporativo;
        /// <summary>
        /// Entry type used to pay the card bill, paired with the bank-account debit filter built
        /// first in the constructor.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroPagamentoFatura
        {
            get => Entity.TipoLancamentoFinanceiroPagamentoFatura;
            set
            {
                Entity.TipoLancamentoFinanceiroPagamentoFatura = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Filter for the bill payment lookup. Replacing it raises notification like the other
        /// filter setters.
        /// </summary>
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroPagamentoFatura
        {
            get => searchTipoLancamentoFinanceiroPagamentoFatura;
            set
            {
                searchTipoLancamentoFinanceiroPagamentoFatura = value;
                RaisePropertyChanged();
            }
        }
        private SearchTipoLancamentoFinanceiroInfo searchTipoLancamentoFinanceiroPagamentoFatura;
        #endregion
    }
}
