/*
 * Lists the movements for the bound entity, eleven per page, and exposes paging, search, export,
 * edit and new-movement actions as commands for the XAML. When the tab is selected, or Entity
 * changes while it is selected, LoadMovimentos locks the matching field of the searchMovimento
 * filter to the entity and shows page 1. Every navigation goes through NavigatePage, which reads
 * the filter, requests one page, replaces Items and then refreshes the paging commands' CanExecute
 * state. Edit and New open the record dialog and afterwards search again from page 1.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.DependencyInjection;
using Single.Extensions;
using Single.Helper;
using Single.Services;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.Controls;

public partial class MovimentosTab : TabItem, INotifyPropertyChanged
{
    int pageCount;
    int currentPage;
    ObservableCollection<MovimentoDTO>? items;
    MovimentoDTO? selectedItem;
    decimal saldoBaixar = 0;
    decimal saldoBaixado = 0;

    public MovimentosTab()
    {
        InitializeComponent();

        FirstPageCommand = new RelayCommand(FirstPage, CanFirstPage);
        LastPageCommand = new RelayCommand(LastPage, CanLast);
        NextPageCommand = new RelayCommand(NextPage, CanNextPage);
        PreviousPageCommand = new RelayCommand(PreviousPage,CanPrevious);
        NavigatePageCommand = new AsyncRelayCommand<int>(NavigatePage);
        SearchCommand = new RelayCommand(Search);
        NewCommand = new RelayCommand(New);
        ExportCommand = new RelayCommand(Export);
        EditCommand = new RelayCommand(Edit);
        SelectItemCommand = new RelayCommand<MovimentoDTO>(SelectItem);

        DataContext = this;
        // The search control is given itself as data context; it would otherwise inherit this tab
        // from the line above.
        searchMovimento.DataContext = searchMovimento;
    }

    protected override void OnSelected(RoutedEventArgs e)
    {
        base.OnSelected(e);
        if(!App.InDesignMode())
            LoadMovimentos();
    }

    public EntityDTO? Entity
    {
        get
        {
            return (EntityDTO?)GetValue(EntityProperty);
        }
        set
        {
            SetValue(EntityProperty, value);
            
        }
    }

    static void Entity_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (MovimentosTab)d;
        // An unselected tab defers loading to OnSelected, so hidden tabs do not query the server
        // on each entity change.
        if (!control.IsSelected || control.Entity == null || control.Entity.IsNew)
            return;

        control.LoadMovimentos();
    }

    async void LoadMovimentos()
    {
        // An unsaved entity has nothing to list; a null entity passes through and searches with
        // whatever filter is current.
        if (Entity?.IsNew == true)
            return;

        // Each entity kind fixes and disables its own field in the search filter. The New button
        // is hidden for employees and products and shown for people. For any other type, the
        // button's visibility is left unchanged.
        if (Entity is FuncionarioDTO funcionario)
        {
            btnNew.Visibility = Visibility.Collapsed;
            searchMovimento.DisableFuncionario = true;
            searchMovimento.Funcionario = funcionario;
        }
        else if (Entity is PessoaDTO pessoa)
        {
            btnNew.Visibility = Visibility.Visible;
            searchMovimento.DisableEmitenteDestinatario = true;
            searchMovimento.EmitenteDestinatario = pessoa;
        }
        else if(Entity is ProdutoDTO produto)
        {
            btnNew.Visibility = Visibility.Collapsed;
            searchMovimento.DisableProduto = true;
            searchMovimento.Produto = produto;
        }

        await NavigatePage(1);

    }

    public RelayCommand FirstPageCommand { get; set; }
    public RelayCommand LastPageCommand { get; set; }
    public RelayCommand NextPageCommand { get; set; }
    public RelayCommand PreviousPageCommand { get; set; }
    public AsyncRelayCommand<int> NavigatePageCommand { get; set; }
    public RelayCommand SearchCommand { get; set; }
    public RelayCommand NewCommand { get; set; }
    public RelayCommand ExportCommand { get; set; }
    public RelayCommand EditCommand { get; set; }
    public RelayCommand<MovimentoDTO> SelectItemCommand { get; set; }

    void SelectItem(MovimentoDTO item)
    {
        // Null and filler rows cannot be selected. Only one row carries IsSelected: the previous
        // one is cleared before the new one is marked and stored in SelectedItem.
        if (item == null || item.Filler == true)
            return;

        var selected = Items?.Where(x => x.IsSelected)?.FirstOrDefault();
        if (selected != null)
            selected.IsSelected = false;

        item.IsSelected = true;
        SelectedItem = item;
    }

    async void Search()
    {
        await NavigatePage(1);
    }

    async void Edit()
    {
        if (SelectedItem != null)
        {
            // A fresh copy is fetched by Id for the dialog; on a failed result nothing opens.
            var result = await ApiHandler.MovimentoController().Get(SelectedItem.Id);

            if (!result.IsSuccess)
                return;

            DialogHelper.CadastroDialog(result.Value);

            // Reloads from page 1; Search is async void, so the reload is not awaited.
            Search();
        }
    }

    void Export()
    {
        // The listing report is built from the search control's current filter.
        DialogHelper.Relatorio(new()
        {
            ISearchInfo = searchMovimento.GetSearchInfo(),
            Entidade = EntidadeRelatorio.Movimento,
            Tipo = TipoRelatorio.Listagem
        });
    }

    void New()
    {
        var sessionService = App.Current.Services?.GetService<ISessionService>();
        if (sessionService == null)
            return;
        TipoEntidade? tipoEntidade = null;
        var movimento = new MovimentoDTO();
        // Clients and suppliers start as the emitter and narrow the NaturezaOperacaoDTO search to
        // their entity type. For any other entity, tipoEntidade stays null and no emitter is set.
        if(Entity is ClienteDTO cliente)
        {
            tipoEntidade = TipoEntidade.Cliente;
            movimento.Emitente = cliente;
        }
        else if(Entity is FornecedorDTO fornecedor)
        {
            tipoEntidade = TipoEntidade.Fornecedor;
            movimento.Emitente = fornecedor;
        }

        // Only active entries are offered; a null result ends without opening the dialog.
        var naturezaOperacao =  DialogHelper.Search<NaturezaOperacaoDTO>(sessionService,
            new SearchNaturezaOperacaoInfo { Status = SearchEntityStatus.Ativo,TipoEntidade = tipoEntidade});

        if(naturezaOperacao == null)
            return;

        // Example: for a client and an operation with EmpresaEmitente set, Destinatario becomes
        // the client and Emitente is left null.
        if (naturezaOperacao.EmpresaEmitente)
        {
            movimento.Destinatario = movimento.Emitente;
            movimento.Emitente = null;
        }
        movimento.NaturezaOperacao = naturezaOperacao;

        DialogHelper.CadastroDialog(movimento);
        Search();

    }



    private async void FirstPage()
    {
        await NavigatePage(1);
    }

    /// <summary>
    /// Example with PageCount 3: on page 1, first and previous are disabled while next and last are
    /// enabled; on page 3 it is the reverse. With PageCount 1, all four are disabled.
    /// </summary>
    bool CanFirstPage()
    {
        return CurrentPage > 1;
    }

    private async void LastPage()
    {
        await NavigatePage(PageCount);
    }

    bool CanLast()
    {
        return PageCount > 1 && (CurrentPage != PageCount);
    }

    private async void NextPage()
    {
        await NavigatePage(CurrentPage + 1);
    }

    bool CanNextPage()
    {
        return CurrentPage < PageCount;
    }

    private async void PreviousPage()
    {
        await NavigatePage(CurrentPage - 1);
    }

    bool CanPrevious()
    {
        return CurrentPage > 1;
    }

    private async Task NavigatePage(int page)
    {

        // The cast requires the search control to return a SearchMovimentoInfo; the paging fields
        // are set on it for each request.
        var searchMovimentoInfo = (SearchMovimentoInfo)searchMovimento.GetSearchInfo();

        searchMovimentoInfo.SemOrigem = true;

        CurrentPage = page;
        // 11 is this list's page size and is used again by FillItems below.
        searchMovimentoInfo.Take = 11;
        searchMovimentoInfo.Page = page;

        var result = await ApiHandler.MovimentoController().Search(searchMovimentoInfo);

        if (!result.IsSuccess)
            return;

        var searched = result.Value;

        // The server's page count bounds the next and last commands.
        PageCount = searched.PageCount;

        ObservableCollection<MovimentoDTO> items = new();

        foreach (var item in searched.Items ?? new())
            items.Add(item);

        // A new collection replaces the old one, so bindings see a single change before
        // FillItems(11) is applied.
        Items = items;
        Items.FillItems(11);
        // The commands do not observe CurrentPage or PageCount, so their CanExecute must be
        // re-queried after each load or the buttons keep a stale state.
        NotifyCanExecuteChanged();
    }

    public int PageCount
    {
        get
        {
            return pageCount;
        }
        set
        {
            pageCount = value;
            RaisePropertyChanged();
        }
    }

    public int CurrentPage
    {
        get
        {
            return currentPage;
        }
        set
        {
            currentPage = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<MovimentoDTO>? Items
    {
        get
        {
            return items;
        }
        set
        {
            items = value;
            RaisePropertyChanged();
        }
    }

    public MovimentoDTO? SelectedItem
    {
        get
        {
            return selectedItem;
        }
        set
        {
            selectedItem = value;
            RaisePropertyChanged();
        }
    }

    public decimal SaldoBaixar
    {
        get
        {
            return saldoBaixar;
        }
        set
        {
            saldoBaixar = value;
            RaisePropertyChanged();
        }
    }

    public decimal SaldoBaixado
    {
        get
        {
            return saldoBaixado;
        }
        set
        {
            saldoBaixado = value;
            RaisePropertyChanged();
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    void NotifyCanExecuteChanged()
    {
        FirstPageCommand?.NotifyCanExecuteChanged();
        LastPageCommand?.NotifyCanExecuteChanged();
        NextPageCommand?.NotifyCanExecuteChanged();
        PreviousPageCommand?.NotifyCanExecuteChanged();
    }

    protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>
    /// Entity_Changed runs on each change of this property, including a change to null, where it
    /// returns early.
    /// </summary>
    public static readonly DependencyProperty EntityProperty
        = DependencyProperty.Register("Entity", typeof(EntityDTO), typeof(MovimentosTab)
        , new PropertyMetadata(new PropertyChangedCallback(Entity_Changed)));
}
