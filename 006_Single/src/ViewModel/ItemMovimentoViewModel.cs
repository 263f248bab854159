/*
 * Backs the editing of one movement line item, wrapping an ItemMovimentoDTO that most properties
 * read and write straight through. Typing a search term queries active stock items from the API.
 * Picking one loads the full product and fills price, quantity and units into the item.
 * SetNatureza supplies the operation nature; when that nature is fiscal, it creates the item's
 * fiscal record, fills the CST and base-mode picklists and loads the active fiscal configurations.
 * Tax setters call Entity.CalcularTotalItem and then RaisePropertiesChanged so every dependent
 * binding refreshes. NCM, CEST and fiscal-configuration edits flag the product, so Confirm saves
 * it before the caller takes the item back with GetEntity.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using EnumExtensions = Single.Extensions.EnumExtensions;
using Single.Services;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using static NFSe.TSNFSe;

namespace Single.ViewModel
{
    public class ItemMovimentoViewModel : ViewModelBase
    {
        /// <summary>
        /// Operation nature from SetNatureza. While it is null, SelectItem and the Quantidade
        /// setter skip Entity.Movimentar, and SearchCfopInfo carries no NaturezaMovimento.
        /// </summary>
        private NaturezaOperacaoDTO? _naturezaOperacao;
        /// <summary>
        /// Passed unchanged to Entity.SetItemMovimentoFiscal whenever a fiscal configuration is
        /// applied to the item.
        /// </summary>
        private bool _operacaoInterestadual;
        /// <summary>
        /// Set to true by the Ncm, Cest and ConfiguracaoFiscal setters. Confirm saves the product
        /// only while it is true.
        /// </summary>
        private bool _modifiedProduto;
        /// <summary>
        /// Backing field. SetEntity writes it directly to skip the Entity setter's call to
        /// SetProduto.
        /// </summary>
        private ItemMovimentoDTO? entity;
        /// <summary>
        /// Backing field. SetEntity and SetProduto write it directly so that showing the chosen
        /// product's text does not start a new Search.
        /// </summary>
        private string? searchProduto;
        private ObservableCollection<ItemEstoqueDTO> produtos;
        private bool selected;
        private List<UnidadeMedida> unidadesMedida;
        private bool fiscal;
        private ObservableCollection<ConfiguracaoFiscalProdutoDTO> configuracoesFiscal;
        private ObservableCollection<string> listaCstIcms;
        private ObservableCollection<string> listaModalidadeBc;
        private ObservableCollection<string> listaModalidadeBcSubs;
        private ObservableCollection<string> listaCstPis;
        private ObservableCollection<string> listaCstCofins;
        private ObservableCollection<string> listaCstIpi;

        /// <summary>
        /// Assigning Entity here runs its setter and SetProduto. With no product and Fiscal still
        /// false, that does nothing more, so every instance starts with an empty item.
        /// </summary>
        public ItemMovimentoViewModel(ISessionService session) : base(session, null)
        {
            SelectItemCommand = new AsyncRelayCommand<ItemEstoqueDTO>(SelectItem);
            Entity = new ItemMovimentoDTO();
        }

        public AsyncRelayCommand<ItemEstoqueDTO> SelectItemCommand { get; set; }

        /// <summary>
        /// Runs an initial search with the current term only when no product has been chosen yet.
        /// An item opened for editing therefore keeps its product without a list being loaded.
        /// </summary>
        protected override void Loaded()
        {
            base.Loaded();
            if (Produto == null)
                Search();
        }

        /// <summary>
        /// Fire-and-forget: it fetches page 1 with up to 30 active stock items matching
        /// SearchProduto and replaces Produtos as a whole. A result with no Value yields an empty
        /// list. The first result is marked checked.
        /// </summary>
        async void Search()
        {
            var itemEstoqueController = ApiHandler.ItemEstoqueController();
            var result = await itemEstoqueController.Search(new SearchProdutoInfo { Search = SearchProduto, Page = 1, Take = 30, Status = SearchEntityStatus.Ativo });
            var itens = new ObservableCollection<ItemEstoqueDTO>();
            foreach (var item in result.Value?.Items ?? new List<ItemEstoqueDTO>())
            {
                itens.Add(item);
            }
            Produtos = itens;

            if (Produtos.Count > 0)
                Produtos[0].IsChecked = true;
        }

        /// <summary>
        /// Ignores a null item or one without a product. It then fetches the full product by Id,
        /// and a failed result leaves the item untouched. The order matters: Produto is set first
        /// so SetProduto can start applying its fiscal configuration, then Movimentar uses the
        /// stock item, then price and a quantity of 1 are written.
        /// </summary>
        async Task SelectItem(ItemEstoqueDTO item)
        {
            if (item == null || item.Produto == null) return;

            var controller = ApiHandler.ProdutosController();
            var result = await controller.Get(item.Produto.Id);
            if (!result.ProccessResult())
                return;

            if (Entity == null)
                Entity = new();
            // The Produto setter runs SetProduto. For a saved product this shows its text and sets
            // Selected; in fiscal mode it also starts loading the product's fiscal configuration.
            Produto = result.Value;
            if (_naturezaOperacao != null)
                Entity.Movimentar(_naturezaOperacao, item);
            ValorUnitario = item.ValorUnitario;
            // The Quantidade setter calls Entity.Movimentar again when a stock movement exists,
            // and refreshes SubTotal and Total.
            Quantidade = 1;

            // A product whose conversion factors list two commercial units offers exactly those
            // two. A null FatoresConversao offers only Unidade, while an empty list offers no
            // units.
            UnidadesMedida = Produto.FatoresConversao?.Select(x => x.UnidadeCom).ToList() ?? [UnidadeMedida.Unidade];
            UnidadeMedida = item.UnidadeMedida;
        }

        /// <summary>
        /// Stores the nature and the interstate flag, and sets Fiscal to false when the nature is
        /// null. It resets UnidadesMedida to every enum value. Only in fiscal mode does it build
        /// the tax picklists and load the active fiscal configurations. A failed configuration
        /// search leaves ConfiguracoesFiscal as it was.
        /// </summary>
        public async Task SetNatureza(NaturezaOperacaoDTO? naturezaOperacao, bool operacaoInterestadual)
        {
            _naturezaOperacao = naturezaOperacao;
            _operacaoInterestadual = operacaoInterestadual;
            Fiscal = naturezaOperacao?.OperacaoFiscal ?? false;
            UnidadesMedida = Enum.GetValues<UnidadeMedida>().ToList();
            if (Fiscal)
            {
                if (Entity == null)
                    Entity = new();
                // Replaces any existing fiscal record with a new empty one. Calling this after
                // SetEntity discards the fiscal values the loaded item carried.
                Entity.ItemMovimentoFiscal = new();
                // The lists hold enum descriptions, the same strings the CstIcms, CstPis,
                // CstCofins, CstIpi and base-mode getters return, so a bound picker can match the
                // current value.
                ListaCstIcms = new ObservableCollection<string>(EnumExtensions.GetEnumListDescriptions<CstICMS>(typeof(CstICMS)));
                ListaCstPis = new ObservableCollection<string>(EnumExtensions.GetEnumListDescriptions<CstPIS>(typeof(CstPIS)));
                ListaCstCofins = new ObservableCollection<string>(EnumExtensions.GetEnumListDescriptions<CstCOFINS>(typeof(CstCOFINS)));
                ListaCstIpi = new ObservableCollection<string>(EnumExtensions.GetEnumListDescriptions<CstIPI>(typeof(CstIPI)));
                ListaModalidadeBc = new ObservableCollection<string>(EnumExtensions.GetEnumListDescriptions<ModalidadeBaseIcms>(typeof(ModalidadeBaseIcms)));
                ListaModalidadeBcSubs = new ObservableCollection<string>(EnumExtensions.GetEnumListDescriptions<ModalidadeBaseIcmsSubstituido>(typeof(ModalidadeBaseIcmsSubstituido)));

                var resultSearchConfiguracoesFiscais = await ApiHandler.ConfiguracaoFiscalProdutoController().Search(new SearchInfo { Status = SearchEntityStatus.Ativo });
                if (resultSearchConfiguracoesFiscais.ProccessResult())
                {
                    var configuracoesFiscais = new ObservableCollection<ConfiguracaoFiscalProdutoDTO>();
                    foreach (var configuracaoFiscal in resultSearchConfiguracoesFiscais.Value.Items ?? new List<ConfiguracaoFiscalProdutoDTO>())
                    {
                        configuracoesFiscais.Add(configuracaoFiscal);
                    }
                    ConfiguracoesFiscal = configuracoesFiscais;
                }
            }
        }

        /// <summary>
        /// Loads an existing item for editing through the field, so SetProduto does not run and no
        /// fiscal configuration is fetched or reapplied. The NCM is copied from the product only
        /// when the item has none. Because that goes through the Ncm setter, the product is then
        /// flagged for saving.
        /// </summary>
        public void SetEntity(ItemMovimentoDTO itemMovimentoDTO)
        {
            entity = itemMovimentoDTO;
            if (Ncm == null)
                Ncm = Produto?.Ncm;
            // Shows the product's text in the search box without triggering Search.
            searchProduto = entity.Produto?.ToString();
            Selected = true;
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Refreshes every value and total binding after any change that can move the computed
        /// totals. Fiscal properties are raised only when the item has a fiscal record. FCP,
        /// ModalidadeBc and ModalidadeBcSubs are not raised here and refresh only from their own
        /// setters.
        /// </summary>
        void RaisePropertiesChanged()
        {
            RaisePropertyChanged(nameof(SearchProduto));
            RaisePropertyChanged(nameof(Quantidade));
            RaisePropertyChanged(nameof(ValorUnitario));
            RaisePropertyChanged(nameof(UnidadeMedida));
            RaisePropertyChanged(nameof(ValorDesconto));
            RaisePropertyChanged(nameof(ValorAcrescimo));
            RaisePropertyChanged(nameof(ValorFrete));
            RaisePropertyChanged(nameof(ValorDespesas));
            RaisePropertyChanged(nameof(SubTotal));
            RaisePropertyChanged(nameof(Total));
            RaisePropertyChanged(nameof(CanAlterarValor));
            if (Entity?.ItemMovimentoFiscal == null)
                return;
            RaisePropertyChanged(nameof(Cfop));
            RaisePropertyChanged(nameof(Ncm));
            RaisePropertyChanged(nameof(Cest));
            RaisePropertyChanged(nameof(CstIcms));
            RaisePropertyChanged(nameof(PercentualICMS));
            RaisePropertyChanged(nameof(PercentualICMSSubs));
            RaisePropertyChanged(nameof(ValorICMS));
            RaisePropertyChanged(nameof(ValorICMSSubs));
            RaisePropertyChanged(nameof(PercentualMVA));
            RaisePropertyChanged(nameof(PercentualReducao));
            RaisePropertyChanged(nameof(PercentualReducaoSubs));
            RaisePropertyChanged(nameof(PercentualCredSN));
            RaisePropertyChanged(nameof(ValorCredSN));
            RaisePropertyChanged(nameof(CstPis));
            RaisePropertyChanged(nameof(PercentualPIS));
            RaisePropertyChanged(nameof(PercentualPISSubs));
            RaisePropertyChanged(nameof(ValorPIS));
            RaisePropertyChanged(nameof(ValorPISSubs));
            RaisePropertyChanged(nameof(CstCofins));
            RaisePropertyChanged(nameof(PercentualCOFINS));
            RaisePropertyChanged(nameof(PercentualCOFINSSubs));
            RaisePropertyChanged(nameof(ValorCOFINS));
            RaisePropertyChanged(nameof(ValorCOFINSSubs));
            RaisePropertyChanged(nameof(CstIpi));
            RaisePropertyChanged(nameof(PercentualIPI));
            RaisePropertyChanged(nameof(PercentualIPISubs));
            RaisePropertyChanged(nameof(ValorIPI));
            RaisePropertyChanged(nameof(ValorIPISubs));
            RaisePropertyChanged(nameof(ConfiguracaoFiscal));
        }

        /// <summary>
        /// Copies the computed Total into ValorTotal before handing the item back. For example,
        /// quantity 2 at 10, expenses 3, surcharge 1 and discount 4 store 20.
        /// </summary>
        public ItemMovimentoDTO? GetEntity()
        {
            Entity.ValorTotal = Total;
            return Entity;
        }

        /// <summary>
        /// Runs whenever Entity or Produto is assigned. In fiscal mode it starts applying the
        /// product's fiscal configuration without awaiting it. For a product that is not new, it
        /// shows the product text and marks the item Selected.
        /// </summary>
        async void SetProduto()
        {
            if (Fiscal)
                SetConfiguracaoFiscal(Produto?.ConfiguracaoFiscal);
            if (Produto != null && !Produto.IsNew)
            {
                searchProduto = Produto?.ToString();
                Selected = true;
            }
        }

        /// <summary>
        /// Needs a configuration, an item and a product on that item. It fetches the full
        /// configuration by Id. Tax values are rewritten only for a new item or when overrideNew is
        /// true. The product's configuration reference is updated in both cases, and then all
        /// bindings refresh.
        /// </summary>
        async void SetConfiguracaoFiscal(ConfiguracaoFiscalProdutoDTO? configuracaoFiscal, bool overrideNew = false)
        {
            if (configuracaoFiscal == null || Entity == null || Entity.Produto == null)
                return;
            var result = await ApiHandler.ConfiguracaoFiscalProdutoController().Get(configuracaoFiscal.Id);
            if (result.ProccessResult())
            {
                configuracaoFiscal = result.Value;
                if (Entity.IsNew | overrideNew)
                    Entity.SetItemMovimentoFiscal(configuracaoFiscal, _naturezaOperacao, Session.Empresa?.CodigoRegimeTributario, _operacaoInterestadual);

                Entity.Produto.ConfiguracaoFiscal = configuracaoFiscal;
                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Saves the product only when an NCM, CEST or configuration edit flagged it, and on
        /// success puts the saved copy on the item. Being async void, it cannot be awaited, so the
        /// replacement lands only when the save result arrives.
        /// </summary>
        public async void Confirm()
        {
            if (_modifiedProduto)
            {
                var result = await ApiHandler.ProdutosController().Save(Produto, false);
                if (result.ProccessResult())
                {
                    Entity.Produto = result.Value;
                }
            }
        }

        /// <summary>
        /// Assigning a new item runs SetProduto so the search text, Selected and the fiscal
        /// configuration follow that item's product.
        /// </summary>
        public ItemMovimentoDTO? Entity
        {
            get { return entity; }
            set
            {
                entity = value;
                SetProduto();
                RaisePropertyChanged(nameof(Entity));
            }
        }

        /// <summary>
        /// Only a changed term triggers Search. Change notification is raised either way.
        /// </summary>
        public string? SearchProduto
        {
            get { return searchProduto; }
            set
            {
                if (value != searchProduto)
                {
                    searchProduto = value;
                    Search();
                }
                RaisePropertyChanged(nameof(SearchProduto));
            }
        }

        public ObservableCollection<ItemEstoqueDTO> Produtos
        {
            get { return produtos; }
            set
            {
                produtos = value;
                RaisePropertyChanged(nameof(Produtos));
            }
        }

        /// <summary>
        /// Proxies Entity.Produto. The setter expects Entity to exist and runs SetProduto after the
        /// assignment.
        /// </summary>
        public ProdutoDTO? Produto
        {
            get { return Entity?.Produto; }
            set
            {
                Entity.Produto = value;
                SetProduto();
                RaisePropertyChanged(nameof(Produto));
            }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                RaisePropertyChanged(nameof(Selected));
            }
        }

        public List<UnidadeMedida> UnidadesMedida
        {
            get { return unidadesMedida; }
            set
            {
                unidadesMedida = value;
                RaisePropertyChanged(nameof(UnidadesMedida));
            }
        }

        /// <summary>
        /// Reads as Unidade when there is no item.
        /// </summary>
        public UnidadeMedida UnidadeMedida
        {
            get { return Entity?.UnidadeMedida ?? UnidadeMedida.Unidade; }
            set
            {
                Entity.UnidadeMedida = value;
                RaisePropertyChanged(nameof(UnidadeMedida));
            }
        }

        /// <summary>
        /// After storing the quantity, it recomputes the stock movement only when the item already
        /// has one and a nature is set. It then raises all dependent bindings.
        /// </summary>
        public decimal Quantidade
        {
            get { return Entity?.Quantidade ?? 0M; }
            set
            {
                Entity.Quantidade = value;
                if (Entity.MovimentoEstoque != null && _naturezaOperacao != null)
                    Entity.Movimentar(_naturezaOperacao);
                RaisePropertyChanged(nameof(Quantidade));
                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Raises all bindings because SubTotal and Total depend on the unit price.
        /// </summary>
        public decimal ValorUnitario
        {
            get { return Entity?.ValorUnitario ?? 0M; }
            set
            {
                Entity.ValorUnitario = value;
                RaisePropertyChanged(nameof(ValorUnitario));
                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Zero quantity returns 0 outright. For example, 3 units at 12.50 give 37.50.
        /// </summary>
        public decimal SubTotal
        {
            get
            {
                if (Quantidade == 0)
                    return 0;

                return ValorUnitario * Quantidade;
            }
        }

        /// <summary>
        /// Adds expenses and surcharge and subtracts the discount. ValorFrete is not part of it.
        /// For example, a subtotal of 37.50 plus 2 plus 1 minus 5 gives 35.50, whatever the
        /// freight. Zero quantity gives 0 even when those amounts are set.
        /// </summary>
        public decimal Total
        {
            get
            {
                if (Quantidade == 0)
                    return 0;
                return SubTotal + ValorDespesas + ValorAcrescimo - ValorDesconto;
            }
        }

        /// <summary>
        /// Each value setter below raises all bindings so that Total and the fiscal figures refresh
        /// together.
        /// </summary>
        public decimal ValorAcrescimo
        {
            get { return Entity?.ValorAcrescimo ?? 0M; }
            set
            {
                Entity.ValorAcrescimo = value;
                RaisePropertyChanged(nameof(ValorAcrescimo));
                RaisePropertiesChanged();
            }
        }

        public decimal ValorDesconto
        {
            get { return Entity?.ValorDesconto ?? 0M; }
            set
            {
                Entity.ValorDesconto = value;
                RaisePropertyChanged(nameof(ValorDesconto));
                RaisePropertiesChanged();
            }
        }

        public decimal ValorFrete
        {
            get { return Entity?.ValorFrete ?? 0M; }
            set
            {
                Entity.ValorFrete = value;
                RaisePropertyChanged(nameof(ValorFrete));
                RaisePropertiesChanged();
            }
        }

        public decimal ValorDespesas
        {
            get { return Entity?.ValorDespesas ?? 0M; }
            set
            {
                Entity.ValorDespesas = value;
                RaisePropertyChanged(nameof(ValorDespesas));
                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Set by SetNatureza from the nature's OperacaoFiscal flag. It decides whether SetProduto
        /// applies fiscal configurations.
        /// </summary>
        public bool Fiscal
        {
            get { return fiscal; }
            set
            {
                fiscal = value;
                RaisePropertyChanged(nameof(Fiscal));
            }
        }

        public ObservableCollection<ConfiguracaoFiscalProdutoDTO> ConfiguracoesFiscal
        {
            get { return configuracoesFiscal; }
            set
            {
                configuracoesFiscal = value;
                RaisePropertyChanged(nameof(ConfiguracoesFiscal));
            }
        }

        /// <summary>
        /// Reads the product's configuration. Choosing a non-null one reapplies it with
        /// overrideNew, rewriting tax values even on an existing item, and flags the product for
        /// saving. A null choice changes nothing but still raises notification.
        /// </summary>
        public ConfiguracaoFiscalProdutoDTO? ConfiguracaoFiscal
        {
            get { return Produto?.ConfiguracaoFiscal; }
            set
            {
                if (value != null)
                {
                    SetConfiguracaoFiscal(value, true);
                    _modifiedProduto = true;
                }
                RaisePropertyChanged(nameof(ConfiguracaoFiscal));
            }
        }

        public CfopDTO? Cfop
        {
            get { return Entity?.ItemMovimentoFiscal?.Cfop; }
            set
            {
                if (Entity?.ItemMovimentoFiscal != null)
                    Entity.ItemMovimentoFiscal.Cfop = value;
                RaisePropertyChanged(nameof(Cfop));
            }
        }

        /// <summary>
        /// Builds a fresh CFOP filter on each read from the nature's NaturezaMovimento. The setter
        /// ignores its value and only refreshes bindings.
        /// </summary>
        public SearchCfopInfo SearchCfopInfo
        {
            get { return new SearchCfopInfo { NaturezaMovimento = _naturezaOperacao?.NaturezaMovimento }; }
            set
            {
                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Writes the NCM to both the item's fiscal record and the product, and flags the product
        /// for saving. SearchCestInfo is raised because the CEST filter is keyed by this NCM's Id.
        /// </summary>
        public NcmDTO? Ncm
        {
            get { return Entity?.ItemMovimentoFiscal?.Ncm; }
            set
            {
                if (Entity?.ItemMovimentoFiscal != null)
                    Entity.ItemMovimentoFiscal.Ncm = value;
                if (Produto != null)
                    Produto.Ncm = value;
                _modifiedProduto = true;
                RaisePropertyChanged(nameof(SearchCestInfo));
                RaisePropertyChanged(nameof(Ncm));
            }
        }

        /// <summary>
        /// Built fresh on each read. NcmId is null when no NCM is chosen. The setter ignores its
        /// value.
        /// </summary>
        public SearchCestInfo SearchCestInfo
        {
            get { return new SearchCestInfo { NcmId = Ncm?.Id }; }
            set
            {
                RaisePropertyChanged(nameof(SearchCestInfo));
            }
        }

        /// <summary>
        /// Like Ncm, it writes to both the item's fiscal record and the product and flags the
        /// product for saving.
        /// </summary>
        public CestDTO? Cest
        {
            get { return Entity?.ItemMovimentoFiscal?.Cest; }
            set
            {
                if (Entity?.ItemMovimentoFiscal != null)
                    Entity.ItemMovimentoFiscal.Cest = value;
                if (Produto != null)
                    Produto.Cest = value;
                _modifiedProduto = true;
                RaisePropertyChanged(nameof(Cest));
            }
        }

        #region ICMS

        /// <summary>
        /// Filled by SetNatureza only in fiscal mode, so it stays null otherwise.
        /// </summary>
        public ObservableCollection<string> ListaCstIcms
        {
            get { return listaCstIcms; }
            set
            {
                listaCstIcms = value;
                RaisePropertyChanged(nameof(ListaCstIcms));
            }
        }

        /// <summary>
        /// Round-trips through the enum description shown in the picklist. The setter expects the
        /// item, its fiscal record and its Icms part to exist, and it does not recalculate totals.
        /// </summary>
        public string CstIcms
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.Cst.GetDescriptionFromEnum(); }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.Cst = value.GetEnumFromDescription<CstICMS>();
                RaisePropertyChanged(nameof(CstIcms));
            }
        }

        /// <summary>
        /// Writes the rate, lets the item recompute its totals with CalcularTotalItem, then raises
        /// all bindings. Raising before the recalculation would show stale values.
        /// </summary>
        public decimal PercentualICMS
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.Percentual ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.Percentual = value;
                RaisePropertyChanged(nameof(PercentualICMS));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorICMS
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.Valor ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.Valor = value;
                RaisePropertyChanged(nameof(ValorICMS));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal PercentualICMSSubs
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.PercentualSubstituido ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.PercentualSubstituido = value;
                RaisePropertyChanged(nameof(PercentualICMSSubs));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorICMSSubs
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.ValorSubstituido ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.ValorSubstituido = value;
                RaisePropertyChanged(nameof(ValorICMSSubs));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal PercentualReducao
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.PercentualReducao ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.PercentualReducao = value;
                RaisePropertyChanged(nameof(PercentualReducao));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal PercentualReducaoSubs
        {
            // Unlike its neighbours, this getter reads Entity without a null check.
            // RaisePropertiesChanged raises it only after confirming the item and its fiscal
            // record exist.
            get { return Entity.ItemMovimentoFiscal?.Icms?.PercentualReducaoSubstituido ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.PercentualReducaoSubstituido = value;
                RaisePropertyChanged(nameof(PercentualReducaoSubs));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal PercentualCredSN
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.PercentualCreditoSimplesNacional ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.PercentualCreditoSimplesNacional = value;
                RaisePropertyChanged(nameof(PercentualCredSN));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorCredSN
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.CreditoSimplesNacional ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.CreditoSimplesNacional = value;
                RaisePropertyChanged(nameof(ValorCredSN));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal PercentualMVA
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.PercentualMVA ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.PercentualMVA = value;
                RaisePropertyChanged(nameof(PercentualMVA));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Stores the value only. It neither recalculates totals nor refreshes other bindings.
        /// </summary>
        public decimal FCP
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.FCP ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.FCP = value;
                RaisePropertyChanged(nameof(FCP));
            }
        }


        public ObservableCollection<string> ListaModalidadeBc
        {
            get { return listaModalidadeBc; }
            set
            {
                listaModalidadeBc = value;
                RaisePropertyChanged(nameof(ListaModalidadeBc));
            }
        }

        /// <summary>
        /// Returns null when no base mode is set. The setter converts the chosen description back
        /// to ModalidadeBaseIcms.
        /// </summary>
        public string ModalidadeBc
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.ModalidadeBase?.GetDescriptionFromEnum(); }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.ModalidadeBase = value.GetEnumFromDescription<ModalidadeBaseIcms>();
                RaisePropertyChanged(nameof(ModalidadeBc));
            }
        }

        public ObservableCollection<string> ListaModalidadeBcSubs
        {
            get { return listaModalidadeBcSubs; }
            set
            {
                listaModalidadeBcSubs = value;
                RaisePropertyChanged(nameof(ListaModalidadeBcSubs));
            }
        }

        /// <summary>
        /// Same conversion as ModalidadeBc, using ModalidadeBaseIcmsSubstituido.
        /// </summary>
        public string ModalidadeBcSubs
        {
            get { return Entity?.ItemMovimentoFiscal?.Icms?.ModalidadeBaseSubstituido?.GetDescriptionFromEnum(); }
            set
            {
                Entity.ItemMovimentoFiscal.Icms.ModalidadeBaseSubstituido = value.GetEnumFromDescription<ModalidadeBaseIcmsSubstituido>();
                RaisePropertyChanged(nameof(ModalidadeBcSubs));
            }
        }

        #endregion

        #region PIS

        public ObservableCollection<string> ListaCstPis
        {
            get { return listaCstPis; }
            set
            {
                listaCstPis = value;
                RaisePropertyChanged(nameof(ListaCstPis));
            }
        }

        /// <summary>
        /// Description round-trip like CstIcms. No recalculation follows a change.
        /// </summary>
        public string CstPis
        {
            get { return Entity?.ItemMovimentoFiscal?.Pis?.Cst.GetDescriptionFromEnum(); }
            set
            {
                Entity.ItemMovimentoFiscal.Pis.Cst = value.GetEnumFromDescription<CstPIS>();
                RaisePropertyChanged(nameof(CstPis));
            }
        }

        /// <summary>
        /// Same write, recalculate, refresh order as the ICMS rate setters.
        /// </summary>
        public decimal PercentualPIS
        {
            get { return Entity?.ItemMovimentoFiscal?.Pis?.Percentual ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Pis.Percentual = value;
                RaisePropertyChanged(nameof(PercentualPIS));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorPIS
        {
            get { return Entity?.ItemMovimentoFiscal?.Pis?.Valor ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Pis.Valor = value;
                RaisePropertyChanged(nameof(ValorPIS));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal PercentualPISSubs
        {
            get { return Entity?.ItemMovimentoFiscal?.Pis?.PercentualSubstituido ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Pis.PercentualSubstituido = value;
                RaisePropertyChanged(nameof(PercentualPISSubs));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorPISSubs
        {
            get { return Entity?.ItemMovimentoFiscal?.Pis?.ValorSubstituido ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Pis.ValorSubstituido = value;
                RaisePropertyChanged(nameof(ValorPISSubs));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        #endregion

        #region COFINS

        public ObservableCollection<string> ListaCstCofins
        {
            get { return listaCstCofins; }
            set
            {
                listaCstCofins = value;
                RaisePropertyChanged(nameof(ListaCstCofins));
            }
        }

        /// <summary>
        /// Unlike the other CST setters, this one also recalculates the item total and refreshes
        /// every binding.
        /// </summary>
        public string CstCofins
        {
            get { return Entity?.ItemMovimentoFiscal?.Cofins?.Cst.GetDescriptionFromEnum(); }
            set
            {
                Entity.ItemMovimentoFiscal.Cofins.Cst = value.GetEnumFromDescription<CstCOFINS>();
                RaisePropertyChanged(nameof(CstCofins));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal PercentualCOFINS
        {
            get { return Entity?.ItemMovimentoFiscal?.Cofins?.Percentual ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Cofins.Percentual = value;
                RaisePropertyChanged(nameof(PercentualCOFINS));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorCOFINS
        {
            get { return Entity?.ItemMovimentoFiscal?.Cofins?.Valor ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Cofins.Valor = value;
                RaisePropertyChanged(nameof(ValorCOFINS));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal PercentualCOFINSSubs
        {
            get { return Entity?.ItemMovimentoFiscal?.Cofins?.PercentualSubstituido ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Cofins.PercentualSubstituido = value;
                RaisePropertyChanged(nameof(PercentualCOFINSSubs));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorCOFINSSubs
        {
            get { return Entity?.ItemMovimentoFiscal?.Cofins?.ValorSubstituido ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Cofins.ValorSubstituido = value;
                RaisePropertyChanged(nameof(ValorCOFINSSubs));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        #endregion

        #region IPI

        public ObservableCollection<string> ListaCstIpi
        {
            get { return listaCstIpi; }
            set
            {
                listaCstIpi = value;
                RaisePropertyChanged(nameof(ListaCstIpi));
            }
        }

        /// <summary>
        /// Description round-trip like CstIcms. No recalculation follows a change.
        /// </summary>
        public string CstIpi
        {
            get { return Entity?.ItemMovimentoFiscal?.Ipi?.Cst.GetDescriptionFromEnum(); }
            set
            {
                Entity.ItemMovimentoFiscal.Ipi.Cst = value.GetEnumFromDescription<CstIPI>();
                RaisePropertyChanged(nameof(CstIpi));
            }
        }

        /// <summary>
        /// Same write, recalculate, refresh order as the other tax setters.
        /// </summary>
        public decimal PercentualIPI
        {
            get { return Entity?.ItemMovimentoFiscal?.Ipi?.Percentual ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Ipi.Percentual = value;
                RaisePropertyChanged(nameof(PercentualIPI));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorIPI
        {
            get { return Entity?.ItemMovimentoFiscal?.Ipi?.Valor ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Ipi.Valor = value;
                RaisePropertyChanged(nameof(ValorIPI));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal PercentualIPISubs
        {
            get { return Entity?.ItemMovimentoFiscal?.Ipi?.PercentualSubstituido ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Ipi.PercentualSubstituido = value;
                RaisePropertyChanged(nameof(PercentualIPISubs));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorIPISubs
        {
            get { return Entity?.ItemMovimentoFiscal?.Ipi?.ValorSubstituido ?? 0; }
            set
            {
                Entity.ItemMovimentoFiscal.Ipi.ValorSubstituido = value;
                RaisePropertyChanged(nameof(ValorIPISubs));
                Entity.CalcularTotalItem();
                RaisePropertiesChanged();
            }
        }

        #endregion
        /// <summary>
        /// Comes from the session's PDV configuration and is false when none is loaded. It is
        /// refreshed only through RaisePropertiesChanged.
        /// </summary>
        public bool CanAlterarValor
        {
            get { return Session.ConfiguracaoPdv?.AlterarValorUnitario ?? false; }
        }
    }
}
