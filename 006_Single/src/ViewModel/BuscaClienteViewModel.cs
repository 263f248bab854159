/*
 * Client search that adds a group filter and a CPF display flag to the person search. On load it
 * fetches client groups from the API and lists them after a leading empty entry. GetSearchInfo
 * sends group, flag, city, state, status and text, 50 rows per page, ordered by name.
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Model;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Cliente)]
    public class BuscaClienteViewModel : BuscaPessoaViewModel<ClienteDTO>
    {
        public BuscaClienteViewModel(ISessionService session) : base(session)
        {
        }

        /// <summary>
        /// base.Loaded runs first, so the first search starts before the groups arrive. A null
        /// result leaves Grupos as it was. The empty entry at index 0 means no group, and Grupo
        /// defaults to it only while still null, so an earlier choice is kept.
        /// </summary>
        protected override async void Loaded()
        {
            base.Loaded();
            var result = await ApiHandler.ClientesController().GetGrupos();
            if (result.Value != null)
            {
                var collection = new ObservableCollection<string>();
                foreach (var item in result.Value)
                {
                    collection.Add(item);
                }
                Grupos = collection;
                Grupos.Insert(0, string.Empty);
                if (Grupo == null)
                    Grupo = string.Empty;
            }
        }

        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchClienteInfo
            {
                Search = SearchText,
                Status = Status,
                Cidade = Cidade,
                Uf = Uf,
                Grupo = Grupo,
                ShowClienteCpf = ShowClienteCpf,
                Page = CurrentPage,
                Take = 50,
                OrderBy = Dominio.Info.OrderBy.Nome
            };
        }

        /// <summary>
        /// Does not call base.Clean, so SearchText and the status toggles are left as they are.
        /// Only state, city, group and the CPF flag are reset.
        /// </summary>
        protected override void Clean()
        {
            ClearFiltros();
        }

        /// <summary>
        /// The base call clears state and city first, then the client-specific filters are reset.
        /// </summary>
        protected override void ClearFiltros()
        {
            base.ClearFiltros();
            Grupo = string.Empty;
            ShowClienteCpf = false;
        }

        private ObservableCollection<string> grupos;
        public ObservableCollection<string> Grupos
        {
            get => grupos;
            set
            {
                grupos = value;
                RaisePropertyChanged("Grupos");
            }
        }

        private string grupo;
        public string Grupo
        {
            get => grupo;
            set
            {
                grupo = value;
                RaisePropertyChanged("Grupo");
            }
        }

        private bool showClienteCpf;
        public bool ShowClienteCpf
        {
            get => showClienteCpf;
            set
            {
                showClienteCpf = value;
                RaisePropertyChanged("ShowClienteCpf");
            }
        }
    }
}
