using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    /// <summary>
    /// Bill screen: the bill and its installments, with side panels for the financial entries of an
    /// installment, for picking an installment and for adding entries.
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
