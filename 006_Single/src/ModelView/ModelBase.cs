/*
 * Base class giving derived models INotifyPropertyChanged support and an IsSelected flag. Because
 * RaisePropertyChanged uses CallerMemberName, a setter that calls it without arguments reports its
 * own property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Single.ModelView
{
    public class ModelBase : INotifyPropertyChanged
    {
        private bool isSelected;
        public bool IsSelected { 
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // Notifies even when the new value equals the old one.
                RaisePropertyChanged();
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
