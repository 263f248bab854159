/*
 * Generic search dialog that pages over any EntityDTO type using a search object supplied by the
 * caller. It updates that object's page and text on each query and returns every row whose
 * IsChecked is set.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Info;
using Single.Messages;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Single.Extensions;

namespace Single.ViewModel;

public class SearchDialogViewModel<T> : PaginationBaseViewModel<T> where T : EntityDTO, new()
{
    public SearchDialogViewModel(ISessionService session) : base(session)
    {
        OkCommand = new RelayCommand(Ok);
    }

    /// <summary>
    /// SetSearchInfo must be called before Loaded runs Search, since GetSearchInfo writes into this
    /// object without a null check.
    /// </summary>
    private ISearchInfo _searchInfo;

    public void SetSearchInfo(ISearchInfo searchInfo)
    {
        _searchInfo = searchInfo;
    }

    public RelayCommand? OkCommand { get; set; }

    protected override void Loaded()
    {
        Search();
    }

    protected override void FillItems()
    {
        Items.FillItems(9);
    }

    protected override ISearchInfo GetSearchInfo()
    {
        // The same object is modified and returned on each call, so any other holder of it sees
        // the current page and text.
        _searchInfo.Page = CurrentPage;
        _searchInfo.Search = SearchText;
        
        return _searchInfo;
    }

    public List<T> GetSelectedItems()
    {
        // Returns every checked row, not only the one confirmed with Ok.
        return Items.Where(x => x.IsChecked).ToList();
    }

    private void Ok()
    {
        if (SelectedItem != null)
        {
            SelectedItem.IsChecked = true;
            WeakReferenceMessenger.Default.Send(new CloseSearhDialogMsg());
        }
    }
}
