/*
 * Wraps one bank transaction as a bindable row and raises PropertyChanged whenever a settable
 * property is assigned. The displayed description and value depend on Linked: a linked row shows
 * its own stored description and the total of its linked transactions, while an unlinked row reads
 * both from the underlying transaction. Selection changes and unlinking are passed to the owning
 * ConciliacaoBancariaView. Filler rows ignore selection changes.
 */
using CommunityToolkit.Mvvm.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Single.ModelView
{
    public class BankTransactionView : INotifyPropertyChanged
    {
        // Command
        public RelayCommand UnlinkCommand { get; set; }

        // Unlink
        private void Unlink()
        {
            // Does nothing when no owner is set; otherwise the owner receives this row's Link
            // number.
            Conciliacao?.Unlink(this.Link);
        }

        // Bank Transaction
        public Model.BankTransaction Transaction { get; set; }

        // Conciliação
        public ConciliacaoBancariaView Conciliacao { get; set; }

        // Bank Transactions linked
        private List<Model.BankTransaction> transactionsLinked = null;
        public List<Model.BankTransaction> TransactionsLinked { get => transactionsLinked; set
            {
                transactionsLinked = value;
                RaisePropertyChanged();
            }
        }

        // Linked
        private bool linked = false;
        public bool Linked
        {
            get => linked;
            set
            {
                linked = value;
                RaisePropertyChanged();
            }
        }

        // Link
        private int link = 0;
        public int Link
        {
            get => link;
            set
            {
                link = value;
                RaisePropertyChanged();
            }
        }

        // Is selected
        private bool isSelected = false;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Assignments to a filler row are dropped, so it keeps its previous selection. The
                // owner is notified before this row raises its own change.
                if (!Filler)
                {
                    isSelected = value;
                    Conciliacao?.RaiseSelectedValue();
                    RaisePropertyChanged();
                }
            }
        }

        // Descrição
        private string descricao = null;
        public string Descricao
        {
            get
            {
                // Parsed as Linked ? descricao : (Transaction?.Description ?? ""), so a linked row
                // with no stored description returns null, not "".
                return Linked ? descricao : Transaction?.Description ?? "";
            }
            set
            {
                descricao = value;
                RaisePropertyChanged();
            }
        }

        // Valor        
        public decimal Valor
        {
            get
            {
                if (Linked)
                {
                    // Linked values 100 and -40 give 60; a null list gives 0.
                    return TransactionsLinked?.Sum(x => x.Value) ?? 0;
                }
                else
                {
                    return Transaction?.Value ?? 0;
                }
            }
            set
            {
                // The assigned value is discarded; setting Valor only prompts bindings to re-read
                // the computed getter.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A Valor of -60 gives 60.
        /// </summary>
        public decimal AbsValor => Math.Abs(Valor);

        // Filler
        private bool filler = false;
        public bool Filler
        {
            get => filler;
            set
            {
                filler = value;
                RaisePropertyChanged();
            }
        }

        // Constructor
        public BankTransactionView() {
            UnlinkCommand = new RelayCommand(Unlink);
        }

        // PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

    }

}
