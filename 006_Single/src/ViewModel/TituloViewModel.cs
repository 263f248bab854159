using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Extensions;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    /// <summary>
    /// Bill screen: the bill and its installments, with a side panel for the financial entries of an
    /// installment. The panels for picking an installment and for adding entries are unfinished (no
    /// opener): the page's code only closes them.
    /// </summary>
    public class TituloViewModel : CadastroBaseViewModel<TituloDTO>
    {
        private ItemTituloDTO? itemTitulo;
        private ObservableCollection<LancamentoFinanceiroDTO>? lancamentosItem;
        private bool selectingItemTitulo;
        private bool addingLancamentos;

        public TituloViewModel(ISessionService session) : base(session)
        {
            LancamentosCommand = new RelayCommand<ItemTituloDTO>(Lancamentos);
        }

        public RelayCommand<ItemTituloDTO> LancamentosCommand { get; set; }

        public List<ItemTituloDTO>? ItemTitulos => Entity?.ItemTitulos;

        /// <summary>
        /// A title with no instalments gets them from its payment form before it is saved.
        /// </summary>
        public override Task<TituloDTO> Save()
        {
            if (Entity != null && (Entity.ItemTitulos == null || Entity.ItemTitulos.Count == 0))
            {
                Entity.GerarParcelas();
                RaisePropertyChanged(nameof(ItemTitulos));
            }
            return base.Save();
        }

        /// <summary>
        /// Shows the entries of the installment; null closes the panel.
        /// </summary>
        public void Lancamentos(ItemTituloDTO? itemTitulo)
        {
            ItemTitulo = itemTitulo;
            LancamentosItem = itemTitulo == null ? null : new ObservableCollection<LancamentoFinanceiroDTO>(itemTitulo.LancamentosFinanceiro ?? new List<LancamentoFinanceiroDTO>());
            Modal = itemTitulo != null;
        }

        public ItemTituloDTO? ItemTitulo
        {
            get => itemTitulo;
            set { itemTitulo = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(ViewingLancamentos)); }
        }

        public ObservableCollection<LancamentoFinanceiroDTO>? LancamentosItem
        {
            get => lancamentosItem;
            set { lancamentosItem = value; RaisePropertyChanged(); }
        }

        public bool ViewingLancamentos => ItemTitulo != null;

        public bool SelectingItemTitulo
        {
            get => selectingItemTitulo;
            set { selectingItemTitulo = value; Modal = value; RaisePropertyChanged(); }
        }

        public bool AddingLancamentos
        {
            get => addingLancamentos;
            set { addingLancamentos = value; Modal = value; RaisePropertyChanged(); }
        }
    }
}
