/*
 * Backs the point-of-sale product picker. On load it empties the cart and fills the best-sellers
 * list from the session's PDV bus. It then fills the group list from the products API, and the
 * user can search products by text or by group. The GetItems and GetSearchInfo overrides read
 * Grupo, SearchText and CurrentPage, so the group and text set by the commands shape each query.
 * Picked products build up in SelectedItems, where AddItem merges repeats by product Id.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Single.Extensions;
using ApiClient;
using Dominio.Info;
using Dominio.Results;
using MahApps.Metro.Controls;
using Single.Messages;
using Single.Model;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Single.ViewModel;

public class ProdutosPdvViewModel : BuscaBaseViewModel<ItemVenda>
{
    public ProdutosPdvViewModel(ISessionService session) : base(session)
    {
        SearchGrupoCommand = new RelayCommand<string>(SearchGrupo);
        VoltarGrupoCommand = new RelayCommand(VoltarGrupo);

        AddItemCommand = new RelayCommand<ItemVenda>(AddItem);
        RemoveItemCommand = new RelayCommand<ItemVenda>(RemoveItem);
        OpenFlyCommand = new RelayCommand(OpenFly);
        ClearSelectedItemsCommand = new RelayCommand(ClearSelectedItems);
    }

    protected override void FillItems()
    {
        Items?.FillItems(11);
    }

    private ObservableCollection<ItemVenda>? maisVendidos;
    /// <summary>
    /// The MaisVendidos property's name.
    /// </summary>
    public ObservableCollection<ItemVenda>? MaisVendidos
    {
        get => maisVendidos;
        set
        {
            maisVendidos = value;
            RaisePropertyChanged(nameof(MaisVendidos));
        }
    }

    private ObservableCollection<string>? grupos;
    /// <summary>
    /// The Grupos property's name.
    /// </summary>
    public ObservableCollection<string>? Grupos
    {
        get => grupos;
        set
        {
            grupos = value;
            RaisePropertyChanged(nameof(Grupos));
        }
    }

    private string? grupo;
    /// <summary>
    /// The Grupo property's name.
    /// </summary>
    public string? Grupo
    {
        get => grupo;
        set
        {
            grupo = value;
            RaisePropertyChanged(nameof(Grupo));
        }
    }

    private bool searching;
    /// <summary>
    /// The Searching property's name.
    /// </summary>
    public bool Searching
    {
        get => searching;
        set
        {
            searching = value;
            RaisePropertyChanged(nameof(Searching));
        }
    }

    private bool searchingGrupo;
    /// <summary>
    /// The SearchingGrupo property's name.
    /// </summary>
    public bool SearchingGrupo
    {
        // Setting this also sets Searching to the same value, so choosing or leaving a group
        // switches the general search state with it.
        get => searchingGrupo;
        set
        {
            searchingGrupo = value;
            Searching = value;
            RaisePropertyChanged(nameof(SearchingGrupo));
        }
    }

    private ObservableCollection<ItemVenda>? selectedItems;
    /// <summary>
    /// The SelectedItems property's name.
    /// </summary>
    public ObservableCollection<ItemVenda>? SelectedItems
    {
        get => selectedItems;
        set
        {
            selectedItems = value;
            RaisePropertyChanged(nameof(SelectedItems));
        }
    }

    private bool flyOpen;
    /// <summary>
    /// The FlyOpen property's name.
    /// </summary>
    public bool FlyOpen
    {
        get => flyOpen;
        set
        {
            flyOpen = value;
            RaisePropertyChanged(nameof(FlyOpen));
        }
    }

    
    public RelayCommand<string>? SearchGrupoCommand { get; set; }
    public RelayCommand? VoltarGrupoCommand { get; set; }
    public RelayCommand<ItemVenda>? AddItemCommand { get; set; }
    public RelayCommand<ItemVenda>? RemoveItemCommand { get; set; }
    public RelayCommand? OpenFlyCommand { get; set; }
    public RelayCommand? ClearSelectedItemsCommand { get; set; }

    protected override async void Loaded()
    {
        base.Loaded();

        // The cart starts empty on every load, before the PDV bus check, so it exists even when
        // the early return below is taken.
        SelectedItems = new();

        // Without a PDV bus, neither best sellers nor groups are loaded, and Grupos keeps whatever
        // value it had.
        if (Session.PdvBus == null) return;

        var maisVendidosResult = await Session.PdvBus.MaisVendidos();

        if (maisVendidosResult.ProccessResult(this))
        {
            // The items are copied into a fresh collection that is assigned once, so the view gets
            // one MaisVendidos change instead of one per item.
            var itens = new ObservableCollection<ItemVenda>();

            foreach (var itemVenda in maisVendidosResult.Value)
                itens.Add(itemVenda);

            MaisVendidos = itens;
        }

        // Grupos is replaced before the request, so a failed request leaves an empty list rather
        // than the previous groups.
        Grupos = new();

        var gruposResult = await ApiHandler.ProdutosController().GetGrupos();

        if (gruposResult.ProccessResult(this))
        {
            // Groups are added in ascending order, and blank or whitespace names are skipped.
            foreach (var grupo in gruposResult.Value.Order())
            {
                if(!string.IsNullOrWhiteSpace(grupo))
                    Grupos.Add(grupo);
            }
        }
    }

    #region Methods
    private void AddItem(ItemVenda itemVenda)
    {
        if (itemVenda == null) return;

        // Cart lines are matched by product Id, not by instance.
        var query = SelectedItems?.FirstOrDefault(x => x.Produto?.Id == itemVenda.Produto?.Id);

        // For a new product, the passed item itself is stored with Quantidade reset to 1. Adding
        // the same product again increments the stored line instead, so three adds give one line
        // with Quantidade 3.
        if (query == null)
        {
            itemVenda.Quantidade = 1;
            SelectedItems?.Add(itemVenda);
        }
        else
        {
            query.Quantidade += 1;
        }
    }
    private void RemoveItem(ItemVenda itemVenda)
    {
        if (itemVenda == null) return;

        // Drops the whole line, whatever its Quantidade.
        SelectedItems?.Remove(itemVenda);
    }
    private void OpenFly()
    {
        FlyOpen = true;
    }
    private void ClearSelectedItems()
    {
        SelectedItems?.Clear();
    }

    public void SearchGrupo(string grupo)
    {
        Grupo = grupo;
        // A blank group counts as no group. SearchGrupo("") stores the empty string, turns off
        // SearchingGrupo and Searching, and runs no search.
        SearchingGrupo = !string.IsNullOrWhiteSpace(grupo);

        if (Searching)
            Search();
    }
    private void VoltarGrupo()
    {
        // Only the group filter and both search flags are reset; SearchText and the current Items
        // stay as they are.
        Grupo = null;
        SearchingGrupo = false;
    }

    protected override async Task<Result<Dominio.Info.SearchedInfo<ItemVenda>>> GetItems()
    {
        // With no PDV bus, nothing is queried and default! is returned.
        if (Session.PdvBus == null) return default!;
        return await Session.PdvBus.SearchItems(GetSearchInfo());
    }

    protected override ISearchInfo GetSearchInfo()
    {
        // Asks for pages of 20 active products, carrying the current text and Grupo; Grupo is null
        // after VoltarGrupo.
        return new SearchProdutoInfo
        {
            Page = CurrentPage,
            Search = SearchText,
            Status = Dominio.Enumerations.SearchEntityStatus.Ativo,
            Take = 20,
            Grupo = Grupo
        };
    }

    protected override void SetSearchText()
    {
        bool empty = string.IsNullOrWhiteSpace(SearchText);

        // Only non-blank text triggers a search. Clearing the text sets Searching to false even
        // while a group is selected, though SearchingGrupo stays true.
        if (!empty) Search();

        Searching = !empty;
    }

    #endregion
}
