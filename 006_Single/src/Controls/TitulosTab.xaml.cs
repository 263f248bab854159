/*
 * Shows a paged list of ItemTituloFluxoDTO rows for the person bound to Entity, 9 rows per page,
 * along with the SaldoBaixado and SaldoBaixar totals of the search. The tab acts as its own view
 * model. Selecting the tab, or changing Entity while it is selected, runs LoadTitulos, which fixes
 * the searchTitulo control's EmitenteDestinatario filter to that person and loads page 1.
 * NavigatePage reads the control's filter, calls the title API, replaces Items, copies both totals
 * and refreshes the paging commands. Edit and New open the registration dialog and then reload
 * page 1.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using DataC.OFXParser;
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.DependencyInjection;
using Single.Extensions;
using Single.Helper;
using Single.Services;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Single.Controls
{
    public partial class TitulosTab : TabItem, INotifyPropertyChanged
    {
        public TitulosTab()
        {
            InitializeComponent();

            // inicia comandos de paginação
            FirstPageCommand = new RelayCommand(FirstPage, CanFirstPage);
            LastPageCommand = new RelayCommand(LastPage, CanLast);
            NextPageCommand = new RelayCommand(NextPage, CanNextPage);
            PreviousPageCommand = new RelayCommand(PreviousPage, CanPrevious);
            NavigatePageCommand = new AsyncRelayCommand<int>(NavigatePage);

            // inicia comandos de operações
            SearchCommand = new RelayCommand(Search);
            NewCommand = new RelayCommand(New);
            ExportCommand = new RelayCommand(Export);
            EditCommand = new RelayCommand(Edit);
            SelectItemCommand = new RelayCommand<ItemTituloFluxoDTO>(SelectItem);

            // define o datacontext para este objeto
            DataContext = this;
            // The tab makes itself its DataContext, and searchTitulo would otherwise inherit it.
            // Pointing the search control at itself keeps its bindings resolving against its own
            // filter properties.
            searchTitulo.DataContext = searchTitulo;
        }

        /// <summary>
        /// Loading runs when the tab is selected, so an unselected tab makes no API call. The
        /// design-mode check keeps the XAML designer from calling the API.
        /// </summary>
        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);

            if (!App.InDesignMode())
                LoadTitulos();
        }

        #region [ Dependency Properties ]

        public EntityDTO Entity { get { return (EntityDTO)GetValue(EntityProperty); } set { SetValue(EntityProperty, value); } }
        public static readonly DependencyProperty EntityProperty =
            DependencyProperty.Register(nameof(Entity), typeof(EntityDTO), typeof(TitulosTab), new PropertyMetadata(Entity_Changed));

        /// <summary>
        /// A changed Entity reloads only while the tab is selected and the entity is not new.
        /// Otherwise the next OnSelected does the loading.
        /// </summary>
        private static void Entity_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (TitulosTab)d;

            if (!control.IsSelected || control.Entity == null || control.Entity.IsNew)
                return;

            control.LoadTitulos();
        }
        /// <summary>
        /// Only a PessoaDTO loads anything, so null or any other type returns without a search. The
        /// IsNew check then skips a person that has not been saved.
        /// </summary>
        private async void LoadTitulos()
        {
            if (!(Entity is PessoaDTO))
            {
                return;
            }
            else
            {
                if (!(Entity?.IsNew ?? false))
                {
                    searchTitulo.EmitenteDestinatario = (PessoaDTO)Entity;
                    await NavigatePage(1);
                }
            }
        }

        #endregion

        #region [ Properties ]

        public RelayCommand FirstPageCommand { get; set; }
        public RelayCommand LastPageCommand { get; set; }
        public RelayCommand NextPageCommand { get; set; }
        public RelayCommand PreviousPageCommand { get; set; }
        public AsyncRelayCommand<int> NavigatePageCommand { get; set; }

        public RelayCommand SearchCommand { get; set; }
        public RelayCommand NewCommand { get; set; }
        public RelayCommand ExportCommand { get; set; }
        public RelayCommand EditCommand { get; set; }
        public RelayCommand<ItemTituloFluxoDTO> SelectItemCommand { get; set; }

        #endregion

        #region [ Command Methods ]

        /// <summary>
        /// Null arguments and rows flagged Filler are ignored. The first row already flagged
        /// IsSelected is cleared before the new row is flagged, so one highlighted row follows
        /// SelectedItem.
        /// </summary>
        private void SelectItem(ItemTituloFluxoDTO item)
        {
            if (item is null || item.Filler)
                return;

            var selectedItem = Items?.Where(x => x.IsSelected).FirstOrDefault();

            if (selectedItem is not null)
            {
                selectedItem.IsSelected = false;
            }

            item.IsSelected = true;
            SelectedItem = item;
        }

        private async void Search()
        {
            await NavigatePage(1);
        }

        /// <summary>
        /// Rows are ItemTituloFluxoDTO, so the full title is fetched by the row's IdTitulo and that
        /// result is what the dialog edits. If the request fails, no dialog opens, and afterwards
        /// page 1 is reloaded.
        /// </summary>
        private async void Edit()
        {
            if (SelectedItem is not null)
            {
                var result = await ApiHandler.TituloController()
                    .Get(SelectedItem.IdTitulo);

                if (!result.IsSuccess)
                    return;

                DialogHelper.CadastroDialog(result.Value);
                Search();
            }
        }

        /// <summary>
        /// The listing report receives the search control's current filter, so it uses the same
        /// criteria as the list.
        /// </summary>
        private void Export()
        {
            var relatorioInfo = new RelatorioInfo
            {
                ISearchInfo = searchTitulo.GetSearchInfo(),
                Entidade = EntidadeRelatorio.Titulo,
                Tipo = TipoRelatorio.Listagem
            };

            DialogHelper.Relatorio(relatorioInfo);
        }

        /// <summary>
        /// If the app's service container has no ISessionService, the command does nothing. Each
        /// handled entity type sets a TipoEntidade and becomes the title's Emitente. For any other
        /// type, tipoEntidade stays null and Emitente stays unset.
        /// </summary>
        private void New()
        {
            var sessionService = App.Current.Services?.GetService<ISessionService>();
            if (sessionService is null)
                return;

            TipoEntidade? tipoEntidade = null;

            var titulo = new TituloDTO();

            if (Entity is ClienteDTO cliente)
            {
                tipoEntidade = TipoEntidade.Cliente;
                titulo.Emitente = cliente;
            }
            else if (Entity is FuncionarioDTO funcionario)
            {
                tipoEntidade = TipoEntidade.Funcionario;
                titulo.Emitente = funcionario;
            }
            else if (Entity is FornecedorDTO fornecedor)
            {
                tipoEntidade = TipoEntidade.Fornecedor;
                titulo.Emitente = fornecedor;
            }
            else if (Entity is SocioDTO socio)
            {
                tipoEntidade = TipoEntidade.Socio;
                titulo.Emitente = socio;
            }
            else if (Entity is AdministradoraDTO administradora)
            {
                tipoEntidade = TipoEntidade.Administradora;
                titulo.Emitente = administradora;
            }

            // The natureza picker is filtered to active records and to the TipoEntidade chosen
            // above.
            var naturezaTitulo = DialogHelper.Search<NaturezaTituloDTO>(sessionService, new SearchNaturezaTituloInfo { Status = SearchEntityStatus.Ativo, TipoEntidade = tipoEntidade });

            // A null result means the picker closed without a choice, and no dialog opens.
            if (naturezaTitulo is null)
                return;
            // When the natureza has EmpresaEmitente set, the bound entity moves to Destinatario
            // and Emitente is cleared. For example, with a FornecedorDTO entity, the fornecedor
            // ends up as Destinatario and Emitente is null.
            if (naturezaTitulo.EmpresaEmitente)
            {
                titulo.Destinatario = titulo.Emitente;
                titulo.Emitente = null;
            }

            titulo.Natureza = naturezaTitulo;
            DialogHelper.CadastroDialog(titulo);
            // Page 1 is reloaded whether or not the dialog saved anything.
            Search();
        }

        private async void FirstPage() { await NavigatePage(1); }
        /// <summary>
        /// The guards read CurrentPage and PageCount. With PageCount 4 and CurrentPage 2, all four
        /// are enabled. With PageCount 4 and CurrentPage 4, Next and Last are disabled.
        /// </summary>
        private bool CanFirstPage() { return this.CurrentPage > 1; }

        private async void LastPage() { await NavigatePage(this.PageCount); }
        /// <summary>
        /// CanLast also requires PageCount above 1, so PageCount 0 or 1 keeps Last disabled.
        /// </summary>
        private bool CanLast() { return this.PageCount > 1 && this.CurrentPage != this.PageCount; }

        private async void NextPage() { await NavigatePage(this.CurrentPage + 1); }
        private bool CanNextPage() { return this.CurrentPage < this.PageCount; }

        private async void PreviousPage() { await NavigatePage(this.CurrentPage - 1); }
        private bool CanPrevious() { return this.CurrentPage > 1; }

        /// <summary>
        /// This is shared by every paging command, Search and loading. CurrentPage is set before
        /// the request, so after a failed request it shows the requested page while Items,
        /// PageCount, both totals and the command states keep their previous values.
        /// </summary>
        private async Task NavigatePage(int page)
        {
            // GetSearchInfo must return a SearchTituloInfo, or the cast throws
            // InvalidCastException.
            var info = (SearchTituloInfo)searchTitulo.GetSearchInfo();
            // The page size 9 is the same number passed to FillItems below, so change both
            // together.
            info.Take = 9;
            info.Page = page;
            this.CurrentPage = page;

            var result = await ApiHandler.TituloController().Search(info);

            if (!result.IsSuccess)
                return;

            var searchedInfo = result.Value;
            this.PageCount = searchedInfo.PageCount;

            var content = new ObservableCollection<ItemTituloFluxoDTO>();

            // A null Items list in the response is treated as empty.
            foreach (var entity in searchedInfo.Items ?? [])
            {
                content.Add(entity);
            }

            // A new collection is assigned rather than clearing the old one, so the setter raises
            // PropertyChanged for Items and the bound list rebinds.
            this.Items = content;
            this.Items.FillItems(9);

            // Both totals come from the same response as the rows, so they change together with
            // them and stay unchanged after a failed request.
            this.SaldoBaixado = result.Value.SaldoBaixado;
            this.SaldoBaixar = result.Value.SaldoABaixar;

            // RelayCommand does not watch CurrentPage or PageCount, so CanExecute is queried again
            // here after both may have changed.
            this.NotifyCanExecuteChanged();
        }

        private void NotifyCanExecuteChanged()
        {
            FirstPageCommand?.NotifyCanExecuteChanged();
            LastPageCommand?.NotifyCanExecuteChanged();
            NextPageCommand?.NotifyCanExecuteChanged();
            PreviousPageCommand?.NotifyCanExecuteChanged();
        }

        #endregion

        #region [ ViewModel: INotifyPropertyChanged ]

        private int pageCount;
        private int currentPage;
        private ObservableCollection<ItemTituloFluxoDTO> items;
        private ItemTituloFluxoDTO selectedItem;
        private decimal saldoBaixar;
        private decimal saldoBaixado;

        public int PageCount { get { return this.pageCount; } set { this.pageCount = value; RaisePropertyChanged(nameof(PageCount)); } }
        public int CurrentPage { get { return this.currentPage; } set { this.currentPage = value; RaisePropertyChanged(nameof(CurrentPage)); } }
        public ObservableCollection<ItemTituloFluxoDTO> Items { get { return this.items; } set { this.items = value; RaisePropertyChanged(nameof(Items)); } }
        public ItemTituloFluxoDTO SelectedItem { get { return this.selectedItem; } set { this.selectedItem = value; RaisePropertyChanged(nameof(SelectedItem)); } }
        public decimal SaldoBaixar { get { return this.saldoBaixar; } set { this.saldoBaixar = value; RaisePropertyChanged(nameof(SaldoBaixar)); } }
        public decimal SaldoBaixado { get { return this.saldoBaixado; } set { this.saldoBaixado = value; RaisePropertyChanged(nameof(SaldoBaixado)); } }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new(name));
        }

        #endregion
    }
}
