/*
 * View model pairing one ItemCartaoCorporativoDTO with its list of ItemFaturaCartaoCorporativoDTO
 * entries. Checking works as a single selection over the parent collection passed to the
 * constructor: checking one item silently clears the previously checked sibling and then raises
 * Checked.
 */
using Dominio.DTO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Single.ModelView
{
    public class ItemCartaoCorporativoView : System.ComponentModel.INotifyPropertyChanged
    {
        private ObservableCollection<ItemCartaoCorporativoView> _list;
        private bool isChecked;

        public ItemCartaoCorporativoView(ObservableCollection<ItemCartaoCorporativoView> fatherList)
        {
            _list = fatherList;
            // Starts with an empty list, so ValorTotal reads 0 until entries are added.
            Lancamentos = new();
        }

        public ItemCartaoCorporativoDTO ItemCartao { get; set; }

        public decimal ValorTotal
        {
            get
            {
                // Entries with IsNew set are left out. For example, saved entries of 40 and 60
                // plus a new one of 25 give 100. No notification is raised for ValorTotal, so
                // bindings see a new total only when they read it again.
                return Lancamentos?.Where(x => !x.IsNew)?.Sum(x => x.Valor) ?? decimal.Zero;
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Assigning false is ignored, so unchecking goes only through SetCheckedNonInvoke.
                // There is no Creating guard here, and Checked fires on every true assignment.
                if (value)
                {
                    CheckItem();
                    isChecked = value;
                    RaisePropertyChanged(nameof(IsChecked));
                    Checked?.Invoke(this);
                }
            }
        }

        public event CheckedItemCartaoCorporativoDelegate Checked;

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        #endregion

        public List<ItemFaturaCartaoCorporativoDTO> Lancamentos { get; set; }

        private void CheckItem()
        {
            _list.FirstOrDefault(x => x.IsChecked)?.SetCheckedNonInvoke(false);
        }

        public void SetCheckedNonInvoke(bool value)
        {
            isChecked = value;
            RaisePropertyChanged(nameof(IsChecked));
        }

    }
}
