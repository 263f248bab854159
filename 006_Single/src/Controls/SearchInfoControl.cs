using Dominio.Enumerations;
using Dominio.Info;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Single.Controls
{
    public class SearchInfoControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Kept so derived controls can read the info that was loaded; GetSearchInfo here builds
        /// its result from the properties instead.
        /// </summary>
        protected ISearchInfo _searchInfo;
        public virtual void SetSearchInfo(ISearchInfo searchInfo)
        {
            _searchInfo = searchInfo;
            SearchText = searchInfo.Search;
            Status = searchInfo.Status ?? SearchEntityStatus.Todos;
            // Assigned after the properties, so bindings read the values just loaded.
            DataContext = this;
        }

        public virtual ISearchInfo GetSearchInfo()
        {
            return new SearchInfo()
            {
                Status = Status,
                Search = SearchText
            };
        }

        private SearchEntityStatus status;
        public SearchEntityStatus Status 
        {
            get => status;
            set
            {
                status = value;
                SetStatus(value);
                RaisePropertyChanged("Status");
            }
        }
        /// <summary>
        /// Writes the backing field directly instead of going through the boolean setters, so
        /// Status is not set a second time. Example: Ativos = true sets Status to Ativo, whose
        /// setter runs this and sets ativos again, which stops there.
        /// </summary>
        private void SetStatus(SearchEntityStatus status)
        {
            switch (status)
            {
                case SearchEntityStatus.Ativo:
                    ativos = true;
                    RaisePropertyChanged("Ativos");
                    break;
                case SearchEntityStatus.Inativo:
                    inativos = true;
                    RaisePropertyChanged("Inativos");
                    break;
                case SearchEntityStatus.Todos:
                    todos = true;
                    RaisePropertyChanged("Todos");
                    break;
                default:
                    break;
            }
        }

        private bool todos;
        public bool Todos
        {
            get => todos;
            set
            {
                todos = value;
                // Only true changes Status; false just clears this flag and notifies.
                if (value)
                    Status = SearchEntityStatus.Todos;
                RaisePropertyChanged("Todos");
            }
        }

        private bool ativos;
        public bool Ativos 
        {
            get => ativos;
            set
            {
                ativos = value;
                if (value)
                    Status = SearchEntityStatus.Ativo;
                RaisePropertyChanged("Ativos");
            }
        }

        private bool inativos;
        public bool Inativos 
        {
            get => inativos;
            set
            {
                inativos = value;
                if (value)
                    Status = SearchEntityStatus.Inativo;
                RaisePropertyChanged("Inativos");
            }
        }

        private string searchText;
        public string SearchText 
        {
            get => searchText;
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
        protected void RaisePropertyChanged([CallerMemberName]string name = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }
}
