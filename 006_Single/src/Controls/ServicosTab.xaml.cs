/*
 * Shows a paged list of services for the entity bound to Entity, with the tab acting as its own
 * view model. Selecting the tab, or changing Entity while it is selected, runs LoadServicos.
 * LoadServicos fixes the matching filter field of the searchServico control to that entity and
 * then loads page 1. Every reload goes through NavigatePage, which reads the control's current
 * filter, asks the service API for a page of 11 rows, replaces Items and refreshes the paging
 * commands. Edit and New open the registration dialog and then reload page 1, so anything saved
 * there appears in the list.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio;
using Dominio.Enumerations;
using Dominio.DTO;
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
    public partial class ServicosTab : TabItem, INotifyPropertyChanged
    {
        public ServicosTab()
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
            SelectItemCommand = new RelayCommand<ServicoDTO>(SelectItem);

            // define o datacontext para este objeto
            DataContext = this;
            // The tab makes itself its DataContext, and searchServico would otherwise inherit it.
            // Pointing the search control at itself keeps its bindings resolving against its own
            // filter properties.
            searchServico.DataContext = searchServico;
        }

        /// <summary>
        /// Loading runs when the tab is selected, not when it is built, so an unselected tab makes
        /// no API call. The design-mode check keeps the XAML designer from calling the API.
        /// </summary>
        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);

            if (!App.InDesignMode())
                LoadServicos();
        }

        #region [ Dependency Properties ]

        public EntityDTO Entity { get { return (EntityDTO)GetValue(EntityProperty); } set { SetValue(EntityProperty, value); } }
        public static readonly DependencyProperty EntityProperty =
            DependencyProperty.Register(nameof(Entity), typeof(EntityDTO), typeof(ServicosTab), new PropertyMetadata(Entity_Changed));

        /// <summary>
        /// A changed Entity reloads only while the tab is selected and the entity is not new.
        /// Otherwise the next OnSelected does the loading, and LoadServicos itself skips a new
        /// entity.
        /// </summary>
        private static void Entity_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ServicosTab)d;

            if (!control.IsSelected || control.Entity == null || control.Entity.IsNew)
                return;

            control.LoadServicos();
        }
        /// <summary>
        /// This runs for any Entity that is not new, including null. With null, or with a type
        /// other than the three handled, the filter keeps whatever the user set and btnNew keeps
        /// its visibility, but page 1 is still searched.
        /// </summary>
        private async void LoadServicos()
        {
            if (!(Entity?.IsNew ?? false))
            {
                // Each branch disables the filter field for the entity's own type and fixes it to
                // that entity, narrowing the search to it. Only the ClienteDTO branch shows
                // btnNew, which matches New prefilling only a cliente.
                if (Entity is FuncionarioDTO funcionario)
                {
                    btnNew.Visibility = Visibility.Collapsed;
                    searchServico.DisableFuncionario = true;
                    searchServico.Funcionario = funcionario;
                }
                else if (Entity is ClienteDTO cliente)
                {
                    btnNew.Visibility = Visibility.Visible;
                    searchServico.DisableCliente = true;
                    searchServico.Cliente = cliente;
                }
                else if (Entity is ProdutoDTO produto)
                {
                    btnNew.Visibility = Visibility.Collapsed;
                    searchServico.DisableProduto = true;
                    searchServico.Produto = produto;
                }

                await NavigatePage(1);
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
        public RelayCommand<ServicoDTO> SelectItemCommand { get; set; }

        #endregion

        #region [ Command Methods ]

        /// <summary>
        /// Null arguments and rows flagged Filler are ignored. The first row already flagged
        /// IsSelected is cleared before the new row is flagged, so one highlighted row follows
        /// SelectedItem.
        /// </summary>
        private void SelectItem(ServicoDTO item)
        {
            if (item is null || item.Filler)
                return;

            var selectedItem = Items?.Where(x => x.IsSelected).FirstOrDefault();

            if (selectedItem is not null)
                selectedItem.IsSelected = false;

            item.IsSelected = true;
            SelectedItem = item;
        }

        private async void Search()
        {
            await NavigatePage(1);
        }

        /// <summary>
        /// The service is fetched again by Id rather than editing the row object, and the dialog
        /// gets the fetched value. If the request fails, no dialog opens. The following Search
        /// reloads page 1, not the page that was showing.
        /// </summary>
        private async void Edit()
        {
            if (SelectedItem is not null)
            {
                var result = await ApiHandler.ServicoController()
                    .Get(SelectedItem.Id);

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
                ISearchInfo = searchServico.GetSearchInfo(),
                Entidade = EntidadeRelatorio.Servico,
                Tipo = TipoRelatorio.Listagem
            };

            DialogHelper.Relatorio(relatorioInfo);
        }

        /// <summary>
        /// If the app's service container has no ISessionService, the command does nothing.
        /// </summary>
        private void New()
        {
            var sessionService = App.Current.Services?.GetService<ISessionService>();
            if (sessionService is null)
                return;

            var servico = new ServicoDTO();

            // Only a cliente entity is prefilled. For any other type, the new service starts with
            // no linked entity.
            if (Entity is ClienteDTO cliente)
                servico.Cliente = cliente;

            // The user must choose an active natureza. A null result means the picker closed
            // without a choice, and the command stops before the dialog.
            var naturezaServico = DialogHelper.Search<NaturezaServicoDTO>(sessionService, new SearchNaturezaOperacaoInfo { Status = SearchEntityStatus.Ativo });

            if (naturezaServico is null)
                return;

            servico.NaturezaServico = naturezaServico;
            DialogHelper.CadastroDialog(servico);

            // Page 1 is reloaded whether or not the dialog saved anything.
            Search();
        }

        private async void FirstPage() { await NavigatePage(1); }
        /// <summary>
        /// The guards read CurrentPage and PageCount. With PageCount 3 and CurrentPage 3, First and
        /// Previous are enabled and Next and Last are disabled. With PageCount 1, all four are
        /// disabled.
        /// </summary>
        private bool CanFirstPage() { return this.CurrentPage > 1; }

        private async void LastPage() { await NavigatePage(this.PageCount); }
        /// <summary>
        /// CanLast also requires PageCount above 1. So a search that returns PageCount 0 leaves
        /// Last disabled, even though CurrentPage 1 differs from 0.
        /// </summary>
        private bool CanLast() { return this.PageCount > 1 && this.CurrentPage != this.PageCount; }

        private async void NextPage() { await NavigatePage(this.CurrentPage + 1); }
        private bool CanNextPage() { return this.CurrentPage < this.PageCount; }

        private async void PreviousPage() { await NavigatePage(this.CurrentPage - 1); }
        private bool CanPrevious() { return this.CurrentPage > 1; }

        /// <summary>
        /// This is shared by every paging command, Search and loading. CurrentPage is set before
        /// the request, so after a failed request it shows the requested page while Items,
        /// PageCount and the command states keep their previous values.
        /// </summary>
        private async Task NavigatePage(int page)
        {
            // GetSearchInfo must return a SearchServicoInfo, or the cast throws
            // InvalidCastException.
            var info = (SearchServicoInfo)searchServico.GetSearchInfo();
            this.CurrentPage = page;
            // The page size 11 is the same number passed to FillItems below, so change both
            // together.
            info.Take = 11;
            info.Page = page;

            var result = await ApiHandler.ServicoController().Search(info);

            if (!result.IsSuccess)
                return;

            var searchedInfo = result.Value;
            this.PageCount = searchedInfo.PageCount;

            var content = new ObservableCollection<ServicoDTO>();

            // A null Items list in the response is treated as empty.
            foreach (var entity in searchedInfo.Items ?? [])
            {
                content.Add(entity);
            }

            // A new collection is assigned rather than clearing the old one, so the setter raises
            // PropertyChanged for Items and the bound list rebinds.
            this.Items = content;
            this.Items.FillItems(11);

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
        private ObservableCollection<ServicoDTO> items;
        private ServicoDTO selectedItem;
        private decimal saldoBaixar;
        private decimal saldoBaixado;

        public int PageCount { get { return this.pageCount; } set { this.pageCount = value; RaisePropertyChanged(nameof(PageCount)); } }
        public int CurrentPage { get { return this.currentPage; } set { this.currentPage = value; RaisePropertyChanged(nameof(CurrentPage)); } }
        public ObservableCollection<ServicoDTO> Items { get { return this.items; } set { this.items = value; RaisePropertyChanged(nameof(Items)); } }
        public ServicoDTO SelectedItem { get { return this.selectedItem; } set { this.selectedItem = value; RaisePropertyChanged(nameof(SelectedItem)); } }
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
