/*
 * Provides a generic paged list of T for a view, fetched through an IController<T> obtained from
 * ControllerFactory. The first, last, next, previous, navigate and search commands all end in
 * NavigatePage. NavigatePage sets CurrentPage and calls GetItems, which passes GetSearchInfo's
 * criteria to Controller.Search. When ProccessResult accepts the result, it replaces PageCount and
 * Items, runs the FillItems hook and re-evaluates the paging commands. Subclasses shape the query
 * by overriding GetSearchInfo and the empty hooks.
 */
using ApiClient.Controllers;
using ApiClient.Factory;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Single.ViewModel;

public class PaginationBaseViewModel<T> : ViewModelBase where T : EntityDTO, new()
{
    /// <summary>
    /// Assigned from ControllerFactory in the constructor; subclasses may replace it, and GetItems
    /// sends every search through it.
    /// </summary>
    protected IController<T> Controller;

    #region SEARCH

    private string searchText;

    private T selectedItem;

    private ObservableCollection<T> items;

    private int pageCount;

    private int currentPage;
    #endregion

    public PaginationBaseViewModel(ISessionService session) : base(session)
    {
        Controller = ControllerFactory.GetController<T>();

        FirstPageCommand = new RelayCommand(FirstPage, CanFirstPage);

        LastPageCommand = new RelayCommand(LastPage, CanLastPage);

        NextPageCommand = new RelayCommand(NextPage, CanNextPage);

        PreviousPageCommand = new RelayCommand(PreviousPage, CanPreviousPage);

        NavigatePageCommand = new AsyncRelayCommand<int>(NavigatePage);

        SelectItemCommand = new RelayCommand<T>(SelectItem);

        SearchCommand = new RelayCommand(Search);

        // Sets the starting page without fetching; nothing loads until a command or Search runs
        // NavigatePage.
        CurrentPage = 1;
    }

    #region COMMANDS

    public RelayCommand FirstPageCommand
    {
        get;
        set;
    }

    public RelayCommand LastPageCommand
    {
        get;
        set;
    }

    public RelayCommand NextPageCommand
    {
        get;
        set;
    }

    public RelayCommand PreviousPageCommand
    {
        get;
        set;
    }

    public AsyncRelayCommand<int> NavigatePageCommand
    {
        get;
        set;
    }

    public RelayCommand<T> SelectItemCommand
    {
        get;
        set;
    }

    public RelayCommand SearchCommand
    {
        get;
        set;
    }

    #endregion

    /// <summary>
    /// Search always restarts at page 1, so new criteria are never applied to a later page of the
    /// old result.
    /// </summary>
    public virtual async void Search()
    {
        await NavigatePage(1);
    }

    public override void Reload()
    {
        Loaded();
    }

    protected virtual async Task<Dominio.Results.Result<SearchedInfo<T>>> GetItems()
    {
        return await Controller.Search(GetSearchInfo());
    }

    /// <summary>
    /// The base returns null, so Controller.Search gets no criteria unless a subclass overrides
    /// this.
    /// </summary>
    protected virtual ISearchInfo GetSearchInfo()
    {
        return null;
    }

    protected virtual void FillItems()
    {

    }

    protected virtual async void FirstPage()
    {
        await NavigatePage(1);
    }

    protected virtual bool CanFirstPage()
    {
        return CurrentPage > 1;
    }

    protected virtual async void LastPage()
    {
        await NavigatePage(PageCount);
    }

    /// <summary>
    /// False on a single page or when already on the last one: PageCount 3 with CurrentPage 3 gives
    /// false, CurrentPage 2 gives true.
    /// </summary>
    protected virtual bool CanLastPage()
    {
        return PageCount > 1 && !(CurrentPage == PageCount);
    }

    protected virtual async void NextPage()
    {
        await NavigatePage(CurrentPage + 1);
    }

    protected virtual bool CanNextPage()
    {
        // With PageCount 0, as before any load or after an empty result, CurrentPage 1 is not
        // below it, so Next stays disabled.
        return CurrentPage < PageCount;
    }

    protected virtual async void PreviousPage()
    {
        await NavigatePage(CurrentPage - 1);
    }

    protected virtual bool CanPreviousPage()
    {
        return CurrentPage > 1;
    }

    protected virtual async Task NavigatePage(int page)
    {
        // CurrentPage is set before the fetch because GetSearchInfo overrides can read it as the
        // requested page. When the result is rejected, PageCount, Items and the commands' enabled
        // states are left as they were.
        CurrentPage = page;

        var result = await GetItems();

        if (this.ProccessResult(result))
        {
            var info = result.Value;

            this.PageCount = info.PageCount;

            var items = new ObservableCollection<T>();

            // A null item list yields an empty collection instead of keeping the previous page.
            foreach (var item in info.Items ?? [])
            {
                items.Add(item);
            }

            Items = items;

            FillItems();

            // RelayCommand does not re-query its Can predicates by itself, so this call is what
            // refreshes the paging buttons after CurrentPage and PageCount change.
            NotifyCanExecuteChanged();
        }
    }

    protected virtual void NotifyCanExecuteChanged()
    {
        FirstPageCommand?.NotifyCanExecuteChanged();
        LastPageCommand?.NotifyCanExecuteChanged();
        NextPageCommand?.NotifyCanExecuteChanged();
        PreviousPageCommand?.NotifyCanExecuteChanged();
    }

    protected virtual void SelectItem(T item)
    {
        if (item == null)
        {
            return;
        }

        // Only the first item flagged IsSelected is cleared before the new one is flagged.
        var current = Items?.Where(x => x.IsSelected).FirstOrDefault();

        if (current != null)
        {
            current.IsSelected = false;
        }

        // Choosing a filler item clears the selection instead of selecting it.
        if (!item.Filler)
        {
            item.IsSelected = true;
            SelectedItem = item;
        }
        else
        {
            SelectedItem = null;
        }
    }

    protected virtual void SetSearchText()
    {

    }

    #region PUBLIC PROPERTIES

    public string SearchText
    {
        get => searchText;
        set
        {
            searchText = value;
            SetSearchText();
            RaisePropertyChanged(nameof(SearchText));
        }
    }

    public T SelectedItem
    {
        get => selectedItem;
        set
        {
            selectedItem = value;
            RaisePropertyChanged(nameof(SelectedItem));
        }
    }

    public ObservableCollection<T> Items
    {
        get => items;
        set
        {
            items = value;
            RaisePropertyChanged(nameof(Items));
        }
    }

    public int PageCount
    {
        get => pageCount;
        set
        {
            pageCount = value;
            RaisePropertyChanged(nameof(PageCount));
        }
    }

    public int CurrentPage
    {
        get => currentPage;
        set
        {
            currentPage = value;
            RaisePropertyChanged(nameof(CurrentPage));
        }
    }

    #endregion
}
