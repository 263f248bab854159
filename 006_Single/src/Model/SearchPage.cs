using System.ComponentModel;

namespace Single.Model
{
    /// <summary>
    /// One page button of the pagination bar; IsSelected marks the current page.
    /// </summary>
    public class SearchPage : INotifyPropertyChanged
    {
        private bool isSelected;

        public int Numero { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
