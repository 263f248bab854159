/*
 * Product search that adds a group filter. On load it fetches product groups from the API and
 * lists them after a leading empty entry. GetSearchInfo sends group, status and text, 30 rows per
 * page, ordered by name.
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Info;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Produto)]
    public class BuscaProdutoViewModel : BuscaBaseViewModel<ProdutoDTO>
    {
        public BuscaProdutoViewModel(ISessionService session) : base(session)
        {
        }

        /// <summary>
        /// base.Loaded runs first, so the first search starts before the groups arrive. A null
        /// result leaves Grupos as it was, and Grupo defaults to empty only while still null.
        /// </summary>
        protected override async void Loaded()
        {
            base.Loaded();
            var result = await ApiHandler.ProdutosController().GetGrupos();
            if (result.Value != null)
            {
                Grupos = new ObservableCollection<string>(result.Value);
                Grupos.Insert(0, string.Empty);
                if (Grupo == null)
                    Grupo = string.Empty;
            }
        }

        /// <summary>
        /// The override narrows the return type to SearchInfo, which C# covariant returns allow
        /// because SearchInfo must implement ISearchInfo.
        /// </summary>
        protected override SearchInfo GetSearchInfo()
        {
            return new SearchProdutoInfo
            {
                Page = CurrentPage,
                Take = 30,
                Status = Status,
                Search = SearchText,
                Grupo = Grupo,
                OrderBy = Dominio.Info.OrderBy.Nome
            };
        }

        private bool filtros;
        /// <summary>
        /// Only stores the flag. Unlike the person screens, switching it off does not clear Grupo.
        /// </summary>
        public bool Filtros
        {
            get => filtros;
            set
            {
                filtros = value;
                RaisePropertyChanged("Filtros");
            }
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
    }
}
