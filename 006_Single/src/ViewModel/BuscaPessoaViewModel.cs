/*
 * Base search for person-like DTOs that adds state and city filters to BuscaBaseViewModel.
 * LoadCidadesCommand fetches a state-to-cities map from the entity's controller and keeps it.
 * Choosing a state then fills the city list from that kept map without another request. Filtros
 * turns the extra filters on or off and clears them when off. The query sends city and state with
 * 50 rows ordered by name.
 */
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    public class BuscaPessoaViewModel<T> : BuscaBaseViewModel<T> where T : PessoaDTO, new()
    {
        /// <summary>
        /// Map from state to its cities, filled by LoadCidades. It is null before that call or when
        /// the API returns no value.
        /// </summary>
        private Dictionary<string, List<string>> _cidades;

        public BuscaPessoaViewModel(ISessionService session) : base(session)
        {
            LoadCidadesCommand = new RelayCommand(LoadCidades);
        }

        public RelayCommand LoadCidadesCommand { get; set; }

        /// <summary>
        /// When the filter panel is off, leftover state and city are cleared before the first
        /// search, so hidden filters do not narrow the results.
        /// </summary>
        protected override void Loaded()
        {
            if (!Filtros)
                ClearFiltros();
            base.Loaded();
        }

        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchPessoaInfo
            {
                Page = CurrentPage,
                Cidade = Cidade,
                Uf = Uf,
                Take = 50,
                Status = Status,
                Search = SearchText,
                OrderBy = Dominio.Info.OrderBy.Nome
            };
        }

        private async void LoadCidades()
        {
            // Ufs gets the map's keys after a leading empty entry, or only the empty entry when
            // the map is null. Uf and Cidade default to empty only while they are null.
            var result = await (Controller as IControllerPessoa<T>).GetCidades();
            _cidades = result.Value;
            if (_cidades != null)
                Ufs = [.. _cidades.Keys];
            else
                Ufs = [];
            Ufs.Insert(0, string.Empty);
            if (Uf == null)
                Uf = string.Empty;
            if (Cidade == null)
                Cidade = string.Empty;
        }

        /// <summary>
        /// Needs _cidades to be filled and to contain the given state. The empty first entry means
        /// any city.
        /// </summary>
        private void LoadCidades(string uf)
        {
            Cidades = new ObservableCollection<string>(_cidades[uf]);
            Cidades.Insert(0, string.Empty);
        }

        /// <summary>
        /// Setting Uf to empty does not rebuild Cidades, because the Uf setter loads cities only
        /// for a non-blank value. The earlier city list stays bound.
        /// </summary>
        protected virtual void ClearFiltros()
        {
            Uf = string.Empty;
            Cidade = string.Empty;
        }

        private bool filtros;
        /// <summary>
        /// Switching the filters off clears state and city at once, before the change is raised.
        /// </summary>
        public virtual bool Filtros
        {
            get => filtros;
            set
            {
                filtros = value;
                if (!value)
                    ClearFiltros();
                RaisePropertyChanged("Filtros");
            }
        }

        private List<string> ufs;
        public List<string> Ufs
        {
            get => ufs;
            set
            {
                ufs = value;
                RaisePropertyChanged("Ufs");
            }
        }

        private string uf;
        /// <summary>
        /// A non-blank state rebuilds Cidades at once; for example, Uf = "SP" loads the list kept
        /// under "SP". Cidade itself is not reset here.
        /// </summary>
        public string Uf
        {
            get => uf;
            set
            {
                uf = value;
                if (!string.IsNullOrWhiteSpace(value))
                    LoadCidades(value);
                RaisePropertyChanged("Uf");
            }
        }

        private ObservableCollection<string> cidades;
        public ObservableCollection<string> Cidades
        {
            get => cidades;
            set
            {
                cidades = value;
                RaisePropertyChanged("Cidades");
            }
        }


        private string cidade;
        public string Cidade
        {
            get => cidade;
            set
            {
                cidade = value;
                RaisePropertyChanged("Cidade");
            }
        }
    }
}
