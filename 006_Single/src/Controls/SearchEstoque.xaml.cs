/*
 * Search control for stock items that adds group, location and stock filters to the base text
 * search. SetSearchInfo first loads the group list and the active-stock list from the API, then
 * copies saved filters from a SearchItemEstoqueInfo, matching its stock by Id against the loaded
 * list. GetSearchInfo packs the current selections back into a new SearchItemEstoqueInfo. Each
 * property raises change notification so bound selectors refresh.
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for SearchEstoque.xaml
    /// </summary>
    public partial class SearchEstoque : SearchInfoControl
    {
        public SearchEstoque()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; the filters are assigned only after
        /// both API calls finish, and HideButton is set last.
        /// </summary>
        public override async void SetSearchInfo(ISearchInfo searchInfo)
        {
            base.SetSearchInfo(searchInfo);
            await LoadDependencies();

            if (searchInfo is SearchItemEstoqueInfo item)
            {
                Grupo = item.Grupo;
                Localizacao = item.Localizacao;
                // If the stock list failed to load or holds no matching Id, Estoque ends up null.
                Estoque = Estoques?.FirstOrDefault(x => x.Id == item.IdEstoque);
            }
            searchControl.HideButton = true;
        }
        public override ISearchInfo GetSearchInfo()
        {
            // A null Estoque gives a null IdEstoque; Search carries the base control's text.
            return new SearchItemEstoqueInfo()
            {
                Grupo = Grupo,
                Localizacao = Localizacao,
                Search = SearchText,
                IdEstoque = Estoque?.Id
            };
        }
        private async Task LoadDependencies()
        {
            var grupoResult = await ApiHandler.ProdutosController().GetGrupos();
            // A failed group call returns early, so neither Grupos nor Estoques is set and the
            // saved stock cannot be matched.
            if (!grupoResult.IsSuccess) return;
            Grupos = new(grupoResult.Value);
            // The empty first entry gives a blank choice meaning no group, and Grupo falls back to
            // it when unset.
            Grupos.Insert(0, string.Empty);

            Grupo ??= string.Empty;

            // Only stocks with Ativo status are offered.
            var estoqueesult = await ApiHandler.EstoquesController().Search<SearchInfo>(new SearchInfo() { Status = SearchEntityStatus.Ativo });

            if (!estoqueesult.IsSuccess) return;

            ObservableCollection<EstoqueDTO> estoques = new();
            // A null Items becomes an empty collection rather than a null one.
            foreach (var estoque in estoqueesult.Value.Items ?? new())
            {
                estoques.Add(estoque);
            }
            Estoques = estoques;
        }
        #region Properties
        public ObservableCollection<EstoqueDTO> Estoques
        {
            get => estoques;
            set
            {
                estoques = value;
                RaisePropertyChanged(nameof(Estoques));
            }
        }
        public EstoqueDTO Estoque
        {
            get => estoque;
            set
            {
                estoque = value;
                RaisePropertyChanged(nameof(Estoque));
            }
        }
        public string Localizacao
        {
            get => localizacao;
            set
            {
                localizacao = value;
                RaisePropertyChanged(nameof(Localizacao));
            }
        }
        public ObservableCollection<string> Grupos
        {
            get => grupos;
            set
            {
                grupos = value;
                RaisePropertyChanged(nameof(Grupos));
            }
        }
        public string Grupo
        {
            get => grupo;
            set
            {
                grupo = value;
                RaisePropertyChanged(nameof(Grupo));
            }
        }

        #endregion

        #region fields
        private ObservableCollection<EstoqueDTO> estoques;
        private EstoqueDTO estoque;
        private string localizacao;
        private ObservableCollection<string> grupos;
        private string grupo;
        #endregion
    }
}
