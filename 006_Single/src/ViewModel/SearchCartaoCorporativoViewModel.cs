/*
 * Lets the user pick a corporate card item from a search over non-cancelled cards matched by
 * description text, 40 per page. The dialog closes through the messenger once a row is confirmed.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Single.Extensions;
using ApiClient;
using ApiClient.Controllers;
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System;
using System.Security.Permissions;
using System.Threading.Tasks;

namespace Single.ViewModel;

public class SearchCartaoCorporativoViewModel : BuscaBaseViewModel<ItemCartaoCorporativoDTO>
{
    private CartaoCorporativoController _controller;

    public SearchCartaoCorporativoViewModel(ISessionService session) : base(session)
    {
        _controller = ApiHandler.CartaoCorporativoController();

        OkCommand = new RelayCommand(Ok);
    }

    public RelayCommand? OkCommand { get; set; }

    protected override async Task<Result<SearchedInfo<ItemCartaoCorporativoDTO>>> GetItems()
    {
        return await _controller.SearchItens(new SearchCartaoCorporativoInfo
        {
            Take = 40,
            Page = CurrentPage,
            Cancelados = false,
            DescricaoCartao = SearchText
        });
    }

    protected override void Loaded()
    {
        Search();
    }

    protected override void FillItems()
    {
        Items?.FillItems(9);
    }

    public ItemCartaoCorporativoDTO? GetSelectedItem()
    {
        return SelectedItem;
    }

    private void Ok()
    {
        // With no row selected, Ok does nothing and the dialog stays open. Otherwise the row is
        // marked IsChecked before the close message is sent.
        if (SelectedItem != null)
        {
            SelectedItem.IsChecked = true;
            WeakReferenceMessenger.Default.Send(new CloseSearhDialogMsg());
        }
    }
}
