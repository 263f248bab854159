/*
 * A view model for editing one service item. It searches active service products through the API,
 * loads the product the user picks, and exposes the quantity and money fields of the
 * ItemServicoDTO held in Entity. Every value setter writes straight into Entity and then re-raises
 * notifications for all dependent fields, so SubTotal and Total are recomputed on each read rather
 * than stored. A caller either starts from the empty entity made in the constructor or passes one
 * to SetEntity, and reads the result back through GetEntity, which stamps the computed total onto
 * it.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Services;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Single.ViewModel
{
    public class ItemServicoViewModel : ViewModelBase
    {
        private ItemServicoDTO entity;
        private ObservableCollection<ProdutoDTO> produtos;
        private string searchProduto;
        private bool selected;
        public ItemServicoViewModel(ISessionService session) : base(session)
        {
            Entity = new ItemServicoDTO();
            SelectItemCommand = new AsyncRelayCommand<ProdutoDTO>(SelectItem);
        }

        public AsyncRelayCommand<ProdutoDTO> SelectItemCommand { get; set; }

        /// <summary>
        /// The initial product search runs only while no product is set, so an item that already
        /// carries a product skips it.
        /// </summary>
        protected override  void Loaded()
        {
            base.Loaded();
            if (Produto == null)
            {
                Search();
            }
        }

        /// <summary>
        /// Replaces Produtos with the first page of at most 30 active service products matching
        /// SearchProduto, and marks the first one checked. Being async void, callers such as Loaded
        /// and the SearchProduto setter do not wait for it.
        /// </summary>
        private async void Search()
        {
            SearchedInfo<ProdutoDTO> searched = (await ApiHandler.ProdutosController().Search(new SearchProdutoInfo()
            {
                Search = SearchProduto,
                Page = 1,
                Take = 30,
                Status = SearchEntityStatus.Ativo,
                Servico = true,
            })).Value;

            Produtos = new ObservableCollection<ProdutoDTO>(searched.Items);
            if (Produtos.Count > 0)
            {
                Produtos[0].IsChecked = true;
            }
        }

        /// <summary>
        /// Fetches the full product by id instead of using the list entry, then resets quantity to
        /// 1 and unit price to the product's PrecoBase. For example, a PrecoBase of 50 gives
        /// SubTotal 50 before any charges or discount.
        /// </summary>
        private async Task SelectItem(ProdutoDTO item)
        {
            if(item == null) 
                return;

            Result<ProdutoDTO> result = await ApiHandler.ProdutosController().Get(item.Id);
            Produto = result.Value;
            Quantidade = decimal.One;
            ValorUnitario = Produto.PrecoBase;
        }

        /// <summary>
        /// Writes the backing field searchProduto directly so the SearchProduto setter, and with it
        /// a new API search, is not triggered while loading an existing item.
        /// </summary>
        public void SetEntity(ItemServicoDTO itemServicoDTO)
        {
            Entity = itemServicoDTO;
            searchProduto = Entity.Produto.ToString();
            Selected = true;

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Total is only computed, never kept on Entity, so it is copied into ValorTotal here
        /// before the entity is handed back.
        /// </summary>
        public ItemServicoDTO GetEntity()
        {
            Entity.ValorTotal = Total;

            return Entity;
        }

        /// <summary>
        /// Refreshes every bound field, including the computed SubTotal and Total, after any input
        /// changes.
        /// </summary>
        private void RaisePropertiesChanged()
        {
            RaisePropertyChanged(nameof(SearchProduto));
            RaisePropertyChanged(nameof(Quantidade));
            RaisePropertyChanged(nameof(ValorUnitario));
            RaisePropertyChanged(nameof(ValorDesconto));
            RaisePropertyChanged(nameof(ValorAcrescimo));
            RaisePropertyChanged(nameof(ValorDespesas));
            RaisePropertyChanged(nameof(SubTotal));
            RaisePropertyChanged(nameof(Total));
        }
        public ItemServicoDTO Entity
        {
            get { return entity; }
            set
            {
                entity = value;
                RaisePropertyChanged();
            }
        }
        public ObservableCollection<ProdutoDTO> Produtos
        {
            get { return produtos; }
            set
            {
                produtos = value;
                RaisePropertyChanged();
            }
        }

        public string SearchProduto
        {
            get { return searchProduto; }
            set
            {
                // A search runs only when the text really changes, but the change notification is
                // raised either way.
                if (value != searchProduto)
                {
                    searchProduto = value;
                    Search();
                }
                RaisePropertyChanged();
            }
        }

        public ProdutoDTO Produto
        {
            get { return Entity.Produto; }
            set
            {
                Entity.Produto = value;
                RaisePropertyChanged();
                RaisePropertiesChanged();
            }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                RaisePropertyChanged();
            }
        }

        public decimal Quantidade
        {
            get { return Entity.Quantidade; }
            set 
            { 
                Entity.Quantidade = value;
                RaisePropertyChanged();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorUnitario
        {
            get { return Entity.ValorUnitario; }
            set 
            { 
                Entity.ValorUnitario = value;
                RaisePropertyChanged();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorDesconto
        {
            get { return Entity.ValorDesconto; }
            set 
            { 
                Entity.ValorDesconto = value;
                RaisePropertyChanged();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorAcrescimo
        {
            get { return Entity.ValorAcrescimo; }
            set 
            { 
                Entity.ValorAcrescimo = value;
                RaisePropertyChanged();
                RaisePropertiesChanged();
            }
        }

        public decimal ValorDespesas
        {
            get { return Entity.ValorDespesas; }
            set 
            { 
                Entity.ValorDespesas = value;
                RaisePropertyChanged();
                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Unit price times quantity, e.g. 12.50 × 3 = 37.50; zero quantity gives zero.
        /// </summary>
        public decimal SubTotal
        {
            get
            {
                if (Quantidade == decimal.Zero) return decimal.Zero;

                return ValorUnitario * Quantidade;
            }
        }

        /// <summary>
        /// With SubTotal 37.50, despesas 2, acréscimo 1 and desconto 5 this gives 35.50. A zero
        /// quantity returns zero even when charges or a discount are filled in.
        /// </summary>
        public decimal Total
        {
            get
            {
                if (Quantidade == decimal.Zero) return decimal.Zero;

                return SubTotal + ValorDespesas + ValorAcrescimo - ValorDesconto;
            }
        }
    }
}
