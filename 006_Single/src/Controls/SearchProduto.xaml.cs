/*
 * Drives a product search panel with a single group filter on top of the base search control.
 * SetSearchInfo awaits LoadDependencies, which fetches the product groups, prepends an empty "no
 * group" entry, then restores the group from the incoming info and opens the filter panel when one
 * was given. Turning Filtros off clears the group.
 */
using ApiClient;
using Dominio.Info;
using System.Collections.ObjectModel;

namespace Single.Controls
{
    public partial class SearchProduto : SearchInfoControl
    {
        private bool filtros;
        private ObservableCollection<string>? grupos = null;
        private string? grupo = null;

        public SearchProduto()
        {
            InitializeComponent();
        }
        public override async void SetSearchInfo(ISearchInfo searchInfo)
        {
            base.SetSearchInfo(searchInfo);

            await LoadDependencies();

            searchControl.HideButton = true;
        }

        private async Task LoadDependencies()
        {
            // Null when the info is not a product info; the null-conditional reads below then give
            // no group.
            var produtoInfo = _searchInfo as SearchProdutoInfo;
            var grupos = await ApiHandler.ProdutosController().GetGrupos();

            // On failure Grupos and Grupo are left as they were, and Filtros stays unchanged.
            if (!grupos.IsSuccess)
                return;

            Grupos = new ObservableCollection<string>(grupos.Value!);
            Grupos.Insert(0, string.Empty);
            Grupo ??= string.Empty;

            // The panel is opened before Grupo is assigned; Filtros set to true never clears the
            // group, so the restored value survives.
            if (!string.IsNullOrWhiteSpace(produtoInfo?.Grupo))
                Filtros = true;

            Grupo = produtoInfo?.Grupo;
        }

        private void ClearFiltros()
        {
            Grupo = string.Empty;
        }

        public virtual bool Filtros
        {
            get { return filtros; }
            set
            {
                filtros = value;

                if (value == false)
                    ClearFiltros();

                RaisePropertyChanged(nameof(Filtros));
            }
        }
        public ObservableCollection<string>? Grupos
        {
            get => grupos;
            set
            {
                grupos = value;
                RaisePropertyChanged(nameof(Grupos));
            }
        }
        public string? Grupo
        {
            get => grupo;
            set
            {
                grupo = value;
                RaisePropertyChanged(nameof(Grupo));
            }
        }
    }
}
