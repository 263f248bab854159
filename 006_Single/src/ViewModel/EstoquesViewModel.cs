/*
 * Drives a stock screen: it lists the items of a chosen warehouse, turns quantity edits into
 * pending stock movements, and shows a paged history of movements for the selected item. Loaded
 * fills the warehouse and group lists, and choosing a warehouse or group runs Search. The GetItems
 * override then sets each item's QuantidadeDel baseline and subscribes GerarMovimentoEstoque,
 * which keeps Alteracoes in step with the edits. Alteracoes is shared by saving, reverting,
 * removing and zeroing, and each of these refreshes the save and revert commands. Selecting an
 * item resets the estimate panel and loads its first page of movements. The Calculo flags, the
 * estimate properties and AplicarCalculo let the user preview estimates and then copy them into
 * the item.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace Single.ViewModel;

[Module(Modules.Estoque, SubModules.Estoque)]
public class EstoquesViewModel : BuscaBaseViewModel<ItemEstoqueDTO>
{
    /// <summary>
    /// Builds every command and the lookup lists before any data arrives, so bindings never meet a
    /// null command. The paging commands for movements are created separately in
    /// CommandsMovimentos.
    /// </summary>
    public EstoquesViewModel(ISessionService session) : base(session)
    {
        Estoques = [];
        Alteracoes = [];
        GetMovimentosItemCommand = new(GetMovimentosItem);
        OpenMovimentoCommand = new(OpenMovimento);
        SaveItemCommand = new(SaveItem);
        SaveAlteracoesCommand = new(SaveAlteracoes, CanSaveAlteracoes);
        ReverterAlteracoesCommand = new(ReverterAlteracoes, CanReverterAlteracoes);
        ZerarEstoqueCommand = new(ZerarEstoque);
        RemoveAlteracaoCommand = new(RemoveAlteracao);
        CalcularEstoqueMaximoCommand = new(CalcularEstoqueMaximo);
        CalcularEstoqueMinimoCommand = new(CalcularEstoqueMinimo);
        CalcularPrecoCustoCommand = new(CalcularPrecoCusto);
        CalcularPrecoVendaCommand = new(CalcularPrecoVenda);
        AplicarCalculoCommand = new(AplicarCalculo);
        CancelarCalculoCommand = new(CancelarCalculo);
        CancelarMovimentoEstoqueCommand = new(CancelarMovimentoEstoque);
        CommandsMovimentos();

        ListaNaturezaMovimento = EnumExtensions.GetEnumListDescriptions<NaturezaMovimento>(typeof(NaturezaMovimento));
        // The blank first entry stands for "no filter": the Natureza setter maps a blank string to
        // null, so the movement search then sends no nature.
        ListaNaturezaMovimento.Insert(0, string.Empty);


        // Holds every UnidadeMedida value, in the order Enum.GetValues returns them, for a
        // selection list.
        ObservableCollection<UnidadeMedida> unidadesMedidas = [];
        foreach(UnidadeMedida u in Enum.GetValues<UnidadeMedida>())
        {
            unidadesMedidas.Add(u);
        }
        UnidadesMedida = unidadesMedidas;
    }

    /// <summary>
    /// Resets pending edits and reloads the active warehouses. Groups are fetched only when the
    /// warehouse search succeeds, so a failed first request leaves Grupos unchanged.
    /// </summary>
    protected override async void Loaded()
    {
        // Replaces the collection with a new one instead of clearing it, so no pending movement
        // survives a reload.
        Alteracoes = [];
        Estoques?.Clear();

        Result<SearchedInfo<EstoqueDTO>> estoquesResult = await ApiHandler.EstoquesController().Search(new SearchInfo() { Status = SearchEntityStatus.Ativo });
        if (this.ProccessResult(estoquesResult))
        {
            foreach (EstoqueDTO estoque in estoquesResult.Value.Items ?? [])
            {
                Estoques?.Add(estoque);
            }
            // Setting Estoque triggers the first item search through its setter. With no active
            // warehouse there is nothing to search, and none is selected.
            if (Estoques?.Count > 0)
                Estoque = Estoques[0];

            Result<List<string>> gruposResult = await ApiHandler.ProdutosController().GetGrupos();
            if (this.ProccessResult(gruposResult))
            {
                Grupos = new ObservableCollection<string>(gruposResult.Value);
                // A blank entry is placed first in the group list; its effect on the search
                // depends on how the server reads an empty Grupo.
                Grupos.Insert(0, string.Empty);
            }
        }
    }

    /// <summary>
    /// Runs the base fetch, then prepares each returned item for edit tracking. Pending movements
    /// are re-applied so they stay visible after a page change or a new search.
    /// </summary>
    protected override async Task<Result<SearchedInfo<ItemEstoqueDTO>>> GetItems()
    {
        Result<SearchedInfo<ItemEstoqueDTO>> result = await base.GetItems();

        if (result.IsSuccess)
        {
            SearchedInfo<ItemEstoqueDTO> entity = result.Value;
            foreach (ItemEstoqueDTO item in entity.Items ?? [])
            {
                // Sets the baseline to the fetched quantity without firing the delegate, so
                // loading an item never creates a movement. The subscription follows, so only
                // later edits reach GerarMovimentoEstoque.
                item.SetQuantidadeDelWithoutInvoke(item.Quantidade);
                item.QuantidadeDelegate += GerarMovimentoEstoque;
            }

            foreach (MovimentoEstoqueDTO alteracao in Alteracoes ?? [])
            {
                if (alteracao is not null && alteracao.ItemEstoque is not null)
                {
                    // Restores the gap for items that already have a pending movement. Example: a
                    // pending Entrada of 3 and a fetched Quantidade of 10 set QuantidadeDel to 10
                    // - 3 = 7, and 10 - 7 reproduces the Entrada of 3. A pending Saida of 3 gives
                    // 13 instead. Items not on the current page are skipped.
                    ItemEstoqueDTO? itemEstoque = entity.Items?.Where(x => x.Id == alteracao.ItemEstoque.Id).FirstOrDefault();
                    itemEstoque?.SetQuantidadeDelWithoutInvoke(itemEstoque.Quantidade + (alteracao.Quantidade *
                        (alteracao.Natureza == NaturezaMovimento.Entrada ? -1 : 1)));
                }
            }
        }

        return result;
    }

    protected override void FillItems()
    {
        base.FillItems();
    }

    /// <summary>
    /// Keeps at most one pending movement per item, holding the net difference between Quantidade
    /// and the QuantidadeDel baseline. Any earlier movement for the item is removed first, so
    /// repeated edits replace one another instead of piling up.
    /// </summary>
    private void GerarMovimentoEstoque(ItemEstoqueDTO itemEstoque)
    {
        MovimentoEstoqueDTO? movimentoQuantidade = Alteracoes?.Where(x => x.ItemEstoque?.Id == itemEstoque.Id).FirstOrDefault();
        if (movimentoQuantidade is not null)
        {
            Alteracoes?.Remove(movimentoQuantidade);
        }

        if (itemEstoque.QuantidadeDel != itemEstoque.Quantidade)
        {
            // Example: Quantidade 10 and QuantidadeDel 7 give +3, an Entrada of 3. Quantidade 5
            // with the same baseline gives -2, a Saida of 2. Equal values give no movement, which
            // undoes the edit.
            decimal diferencaQuantidade = itemEstoque.Quantidade - itemEstoque.QuantidadeDel;
            MovimentoEstoqueDTO alteracao = new()
            {
                Quantidade = Math.Abs(diferencaQuantidade),
                ItemEstoque = itemEstoque,
                Natureza = diferencaQuantidade > 0 ? NaturezaMovimento.Entrada : NaturezaMovimento.Saida,
                DataMovimento = DateTime.Now
            };

            Alteracoes?.Add(alteracao);
        }

        // Both commands test Alteracoes.Count, so they must be re-queried after each change to the
        // collection.
        SaveAlteracoesCommand?.NotifyCanExecuteChanged();
        ReverterAlteracoesCommand?.NotifyCanExecuteChanged();
    }

    #region Commands
    public Single.Helper.SingleRelayCommand EditCommand { get; set; }
    public Single.Helper.SingleRelayCommand DeleteCommand { get; set; }

    public Single.Helper.SingleRelayCommand NewCommand { get; set; }

    #endregion

    public RelayCommand GetMovimentosItemCommand { get; set; }
    public RelayCommand<Guid> OpenMovimentoCommand { get; set; }

    public RelayCommand SaveItemCommand { get; set; }
    public RelayCommand SaveAlteracoesCommand { get; set; }
    public RelayCommand<MovimentoEstoqueDTO> RemoveAlteracaoCommand { get; set; }
    public RelayCommand<MovimentoEstoqueDTO> CancelarMovimentoEstoqueCommand { get; set; }
    public RelayCommand ReverterAlteracoesCommand { get; set; }
    public RelayCommand ZerarEstoqueCommand { get; set; }
    /// <summary>
    /// Saves the selected item's own fields, not its pending movements. On success the server's
    /// copy replaces SelectedItem, and the default view of Items is refreshed so the grid shows the
    /// saved values.
    /// </summary>
    private async void SaveItem()
    {
        if (SelectedItem is null)
        {
            return;
        }

        IsActive = true;
        try
        {
            Result<ItemEstoqueDTO> result = await Controller.Save(SelectedItem);
            if (this.ProccessResult(result))
            {
                SelectedItem = result.Value;
                CollectionViewSource.GetDefaultView(Items).Refresh();
                Notification("Salvo com Sucesso!");
            }
        }
        catch (Exception)
        {
            
        }
        finally
        {
            // IsActive is cleared whether the save succeeds, fails or throws.
            IsActive = false;
        }
    }

    /// <summary>
    /// Undoes a single pending movement. The item's baseline is shifted by the movement's signed
    /// amount so that the gap closes: an Entrada of 3 raises QuantidadeDel by 3, and a Saida of 3
    /// lowers it by 3. Items not on the current page are left alone, and only the list entry is
    /// removed.
    /// </summary>
    private void RemoveAlteracao(MovimentoEstoqueDTO? alteracao)
    {
        if (alteracao is null)
        {
            return;
        }
        ItemEstoqueDTO? item = Items?.FirstOrDefault(x => x.Id == alteracao.ItemEstoque?.Id);
        if (item is not null)
        {
            item.QuantidadeDel -= (alteracao.Quantidade * 
                    (alteracao.Natureza == NaturezaMovimento.Entrada ? -1 : 1));
        }

        Alteracoes?.Remove(alteracao);
    }

    /// <summary>
    /// Asks for confirmation, drops every pending movement, and reloads. The fresh fetch brings
    /// back the server quantities and matching baselines.
    /// </summary>
    private void ReverterAlteracoes()
    {
        if (!DialogHelper.YesOrNo("Tem certeza que deseja reverter as alterações feitas?"))
        {
            return;
        }

        Alteracoes?.Clear();
        SaveAlteracoesCommand?.NotifyCanExecuteChanged();
        ReverterAlteracoesCommand?.NotifyCanExecuteChanged();

        Search();
    }

    private bool CanReverterAlteracoes()
    {
        return Alteracoes?.Count > 0;
    }

    /// <summary>
    /// Sends a snapshot of all pending movements in one request. The list is cleared only on
    /// success, so after a failure the edits stay pending and can be saved again.
    /// </summary>
    private async void SaveAlteracoes()
    {
        if (Alteracoes is null || Alteracoes.Count == 0)
        {
            return;
        }

        IsActive = true;
        try
        {
            // The spread copies the collection, so the request does not hold the live
            // ObservableCollection that the UI keeps changing.
            Result<bool> result = await (Controller as ItemEstoqueController)!.SaveMovimentosEstoque([.. Alteracoes]);
            if (this.ProccessResult(result))
            {
                Alteracoes.Clear();
                SaveAlteracoesCommand?.NotifyCanExecuteChanged();
                ReverterAlteracoesCommand?.NotifyCanExecuteChanged();

                // Reloading after the save gives each item its new server quantity as the
                // baseline. No pending list remains to be re-applied.
                Search();
            }
        }
        catch (Exception)
        {

        }
        finally
        {
            IsActive = false;
        }
    }

    /// <summary>
    /// After confirmation, asks the server to cancel a recorded movement. The selected item is then
    /// adjusted locally and its movement history reloaded from page 1, so the view changes without
    /// a new item search.
    /// </summary>
    private async void CancelarMovimentoEstoque(MovimentoEstoqueDTO? movimentoEstoque)
    {
        if (movimentoEstoque is null)
        {
            return;
        }

        if (!DialogHelper.YesOrNo("Deseja realmente cancelar este movimento de estoque?"))
        {
            return;
        }

        Result<bool> result = await (Controller as ItemEstoqueController)!.CancelarMovimentoEstoque(movimentoEstoque.Id);
        if (this.ProccessResult(result))
        {
            if (SelectedItem is not null)
            {
                if (movimentoEstoque.Natureza == NaturezaMovimento.Entrada)
                {
                    // The baseline moves first and by the same amount as Quantidade, so the
                    // edit raised by Quantidade keeps the gap between the two: no pending
                    // movement is generated for the cancellation itself.
                    SelectedItem.SetQuantidadeDelWithoutInvoke(SelectedItem.QuantidadeDel - movimentoEstoque.Quantidade);
                    SelectedItem.Quantidade -= movimentoEstoque.Quantidade;
                }
                else
                {
                    // A cancelled Saida returns its amount to stock: cancelling a Saida of 4 on
                    // Quantidade 10 gives 14, and the baseline moves by the same 4.
                    SelectedItem.SetQuantidadeDelWithoutInvoke(SelectedItem.QuantidadeDel + movimentoEstoque.Quantidade);
                    SelectedItem.Quantidade += movimentoEstoque.Quantidade;
                }
            }
            GetMovimentosItem();
        }
    }

    /// <summary>
    /// Clears the selection first, so a new result set never keeps an item from the old one.
    /// Setting Estoque and Grupo both go through here.
    /// </summary>
    public override void Search()
    {
        SelectedItem = null;
        base.Search();
    }

    /// <summary>
    /// Asks the server to zero all items of the selected warehouse. Pending movements are discarded
    /// before the call, whatever its outcome, because they would refer to quantities that no longer
    /// apply.
    /// </summary>
    private async void ZerarEstoque()
    {
        try
        {
            if (Estoque is null)
            {
                return;
            }
            if (DialogHelper.YesOrNo("Tem certeza que deseja zerar todo o Estoque?"))
            {
                // Locks the UI while zeroing. It is unlocked once the answer arrives, whether or
                // not it succeeded, or in the catch.
                WeakReferenceMessenger.Default.Send(new LockMsg(true));
                Alteracoes?.Clear();
                SaveAlteracoesCommand?.NotifyCanExecuteChanged();
                ReverterAlteracoesCommand?.NotifyCanExecuteChanged();

                Result<bool> result = await ApiHandler.EstoquesController().ZerarEstoque(Estoque.Id);
                if (this.ProccessResult(result))
                {
                    Search();
                }
                WeakReferenceMessenger.Default.Send(new LockMsg(false));
            }
        }
        catch (Exception)
        {
            WeakReferenceMessenger.Default.Send(new LockMsg(false));
        }


    }

    private bool CanSaveAlteracoes()
    {
        return Alteracoes?.Count > 0;
    }

    #region Properties

    private ObservableCollection<EstoqueDTO>? estoques;
    private EstoqueDTO? estoque;
    private ObservableCollection<MovimentoEstoqueDTO>? alteracoes;
    private string? localizacao;
    private string? codigo;
    private ObservableCollection<string>? grupos;
    private string? grupo;
    private ObservableCollection<UnidadeMedida>? unidadesMedida;
    private ObservableCollection<MovimentoEstoqueDTO>? movimentosEstoque;
    private NaturezaMovimento? natureza;
    private DateTime? dataMovimentoInicio;
    private DateTime? dataMovimentoFinal;
    private bool isActive;
    private decimal margemLucro;
    private bool calculando;
    private bool calculoPrecoCusto;
    private bool calculoEstoqueMinimo;
    private bool calculoEstoqueMaximo;
    private bool calculoPrecoVenda;
    private decimal precoCustoEstimado;
    private decimal precoVendaEstimado;
    private decimal estoqueMinimoEstimado;
    private decimal estoqueMaximoEstimado;

    /// <summary>
    /// Builds the item search from the current filters. Results come 50 per page, ordered by
    /// ascending quantity. Codigo is sent only when it parses as a whole number: "123" becomes 123,
    /// while "12a" or an empty box sends null.
    /// </summary>
    protected override ISearchInfo GetSearchInfo()
    {
        return new SearchItemEstoqueInfo()
        {
            Search = SearchText,
            IdEstoque = Estoque?.Id,
            Take = 50,
            Page = CurrentPage,
            Grupo = Grupo,
            Localizacao = Localizacao,
            Codigo = long.TryParse(Codigo, out long codigoItem) ? codigoItem : null,
            OrderBy = OrderBy.QuantidadeCrescente
        };
    }

    /// <summary>
    /// Each proxy property below reads through SelectedItem, so all of them are re-raised after the
    /// selection changes. Setting Calculando to false also clears every Calculo flag, so an
    /// estimate started for one item is never applied to another.
    /// </summary>
    protected override void SelectItem(ItemEstoqueDTO? item)
    {
        base.SelectItem(item);

        Calculando = false;

        RaisePropertyChanged(nameof(PrecoCusto));
        RaisePropertyChanged(nameof(ValorUnitario));
        RaisePropertyChanged(nameof(EstoqueMinimo));
        RaisePropertyChanged(nameof(EstoqueMaximo));
        RaisePropertyChanged(nameof(MargemLucro));
        RaisePropertyChanged(nameof(IsSuporteOrSuperUser));
        if (SelectedItem is not null)
        {
            GetMovimentosItem();
        }
    }

    /// <summary>
    /// Always loads page 1 with the current date and nature filters.
    /// </summary>
    private async void GetMovimentosItem()
    {
        await NavigatePageMovimentos(1);
    }

    /// <summary>
    /// Fetches the whole movement by id and opens it in a registration dialog. Nothing opens if the
    /// request fails.
    /// </summary>
    private async void OpenMovimento(Guid idMovimento)
    {
        Result<MovimentoDTO> result = await ApiHandler.MovimentoController().Get(idMovimento);
        if(this.ProccessResult(result))
        {
            DialogHelper.CadastroDialog(result.Value!);
        }
    }

    public ObservableCollection<EstoqueDTO>? Estoques
    {
        get => estoques;
        set
        {
            estoques = value;
            RaisePropertyChanged(nameof(Estoques));
        }
    }

    /// <summary>
    /// Setting a warehouse runs Search before the change is raised, so the item search uses the new
    /// Id.
    /// </summary>
    public EstoqueDTO? Estoque
    {
        get => estoque;
        set
        {
            estoque = value;
            Search();
            RaisePropertyChanged(nameof(Estoque));
        }
    }

    public ObservableCollection<MovimentoEstoqueDTO>? Alteracoes
    {
        get => alteracoes;
        set
        {
            alteracoes = value;
            RaisePropertyChanged(nameof(Alteracoes));
        }
    }

    public string? Localizacao
    {
        get => localizacao;
        set
        {
            localizacao = value;
            RaisePropertyChanged(nameof(Localizacao));
        }
    }

    public string? Codigo
    {
        get => codigo;
        set
        {
            codigo = value;
            RaisePropertyChanged(nameof(Codigo));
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

    /// <summary>
    /// Unlike Localizacao and Codigo, changing the group starts a search at once.
    /// </summary>
    public string? Grupo
    {
        get => grupo;
        set
        {
            grupo = value;
            Search();
            RaisePropertyChanged(nameof(Grupo));
        }
    }

    public ObservableCollection<UnidadeMedida>? UnidadesMedida
    {
        get => unidadesMedida;
        set
        {
            unidadesMedida = value;
            RaisePropertyChanged(nameof(UnidadesMedida));
        }
    }

    public ObservableCollection<MovimentoEstoqueDTO>? MovimentosEstoque
    {
        get => movimentosEstoque;
        set
        {
            movimentosEstoque = value;
            RaisePropertyChanged(nameof(MovimentosEstoque));
        }
    }

    public List<string> ListaNaturezaMovimento { get; set; }
    /// <summary>
    /// Exposes the nullable enum as its description text so it can bind to ListaNaturezaMovimento.
    /// A blank or whitespace value clears the filter.
    /// </summary>
    public string? Natureza
    {
        get => natureza?.GetDescriptionFromEnum();
        set
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                natureza = null;
            }
            else
            {
                natureza = value.GetEnumFromDescription<NaturezaMovimento>();
            }
            RaisePropertyChanged(nameof(Natureza));
        }
    }

    public DateTime? DataMovimentoInicio
    {
        get => dataMovimentoInicio;
        set
        {
            dataMovimentoInicio = value;
            RaisePropertyChanged(nameof(DataMovimentoInicio));
        }
    }

    public DateTime? DataMovimentoFinal
    {
        get => dataMovimentoFinal;
        set
        {
            dataMovimentoFinal = value;
            RaisePropertyChanged(nameof(DataMovimentoFinal));
        }
    }

    public bool IsActive
    {
        get => isActive;
        set
        {
            isActive = value;
            RaisePropertyChanged(nameof(IsActive));
        }
    }

    public RelayCommand CalcularPrecoCustoCommand { get; set; }
    public RelayCommand CalcularPrecoVendaCommand { get; set; }
    public RelayCommand CalcularEstoqueMinimoCommand { get; set; }
    public RelayCommand CalcularEstoqueMaximoCommand { get; set; }
    public RelayCommand AplicarCalculoCommand { get; set; }
    public RelayCommand CancelarCalculoCommand { get; set; }
    /// <summary>
    /// Asks the server for an estimated cost price. The flag is set first, so the panel opens while
    /// the request runs.
    /// </summary>
    private async void CalcularPrecoCusto()
    {
        if (SelectedItem is null)
        {
            return;
        }
        CalculoPrecoCusto = true;
        Result<decimal> result = await ApiHandler.ItemEstoqueController().CalcularPrecoCusto(SelectedItem.Id);
        // A failed estimate is shown and not applied.
        if (!this.ProccessResult(result))
        {
            CalculoPrecoCusto = false;
            return;
        }
        PrecoCustoEstimado = result.Value;
    }

    /// <summary>
    /// Computed locally from the current cost and the product margin. Example: PrecoCusto 80 with a
    /// margin of 25 gives 80 + 80 × 0.25 = 100.
    /// </summary>
    private void CalcularPrecoVenda()
    {
        if (SelectedItem is null || SelectedItem.Produto is null)
        {
            return;
        }

        RaisePropertyChanged(nameof(MargemLucro));
        CalculoPrecoVenda = true;
        PrecoVendaEstimado = PrecoCusto + PrecoCusto * (SelectedItem.Produto.MargemLucro / 100);
    }

    private async void CalcularEstoqueMinimo()
    {
        if (SelectedItem is null)
        {
            return;
        }
        CalculoEstoqueMinimo = true;
        Result<decimal> result = await ApiHandler.ItemEstoqueController().CalcularEstoqueMinimo(SelectedItem.Id);
        // A failed estimate is shown and not applied.
        if (!this.ProccessResult(result))
        {
            CalculoEstoqueMinimo = false;
            return;
        }
        EstoqueMinimoEstimado = result.Value;
    }

    private async void CalcularEstoqueMaximo()
    {
        if (SelectedItem is null)
        {
            return;
        }
        CalculoEstoqueMaximo = true;
        Result<decimal> result = await ApiHandler.ItemEstoqueController().CalcularEstoqueMaximo(SelectedItem.Id);
        // A failed estimate is shown and not applied.
        if (!this.ProccessResult(result))
        {
            CalculoEstoqueMaximo = false;
            return;
        }
        EstoqueMaximoEstimado = result.Value;
    }

    /// <summary>
    /// Copies only the estimates whose flags are set into the selected item, through the proxy
    /// properties. The edits are local until SaveItem sends them. Resetting Calculando at the end
    /// closes the panel and clears every flag.
    /// </summary>
    private void AplicarCalculo()
    {
        if (SelectedItem is null)
        {
            return;
        }

        if (CalculoPrecoCusto)
        {
            PrecoCusto = PrecoCustoEstimado;
        }

        if (CalculoPrecoVenda)
        {
            ValorUnitario = PrecoVendaEstimado;
        }

        if (CalculoEstoqueMaximo)
        {
            EstoqueMaximo = EstoqueMaximoEstimado;
        }

        if (CalculoEstoqueMinimo)
        {
            EstoqueMinimo = EstoqueMinimoEstimado;
        }

        RaisePropertyChanged(nameof(SelectedItem));

        Calculando = false;
    }

    private void CancelarCalculo()
    {
        Calculando = false;
    }

    /// <summary>
    /// Proxies SelectedItem.PrecoCusto and reads 0 when nothing is selected. Writes with no
    /// selection only raise the change. The next three properties follow the same pattern.
    /// </summary>
    public decimal PrecoCusto
    {
        get => SelectedItem?.PrecoCusto ?? 0;
        set
        {
            if(SelectedItem is not null)
            {
                SelectedItem.PrecoCusto = value;
            }

            RaisePropertyChanged(nameof(PrecoCusto));
        }
    }

    public decimal ValorUnitario
    {
        get => SelectedItem?.ValorUnitario ?? 0;
        set
        {
            if (SelectedItem is not null)
            {
                SelectedItem.ValorUnitario = value;
            }

            RaisePropertyChanged(nameof(ValorUnitario));
        }
    }

    public decimal EstoqueMaximo
    {
        get => SelectedItem?.EstoqueMaximo ?? 0;
        set
        {
            if (SelectedItem is not null)
            {
                SelectedItem.EstoqueMaximo = value;
            }

            RaisePropertyChanged(nameof(EstoqueMaximo));
        }
    }

    public decimal EstoqueMinimo
    {
        get => SelectedItem?.EstoqueMinimo ?? 0;
        set
        {
            if (SelectedItem is not null)
            {
                SelectedItem.EstoqueMinimo = value;
            }

            RaisePropertyChanged(nameof(EstoqueMinimo));
        }
    }

    /// <summary>
    /// Shows the product margin followed by "%". With no item or product selected, the null text
    /// plus "%" reads "%".
    /// </summary>
    public string? MargemLucro
    {
        get => SelectedItem?.Produto?.MargemLucro.ToString() + "%";
        set
        {
            if (SelectedItem is not null && SelectedItem.Produto is not null)
            {
                // Strips "%" before parsing, so "15%" and "15" both give 15. Text that fails to
                // parse stores 0.
                decimal.TryParse(value!.Replace("%", string.Empty), out margemLucro);
                SelectedItem.Produto.MargemLucro = margemLucro;
            }

            // Keeps an open sale-price estimate in step with the new margin.
            if (CalculoPrecoVenda)
            {
                CalcularPrecoVenda();
            }

            RaisePropertyChanged(nameof(MargemLucro));
        }
    }

    /// <summary>
    /// Setting this to false clears all four Calculo flags. Those setters only set Calculando when
    /// the value is true, so the reset does not loop back.
    /// </summary>
    public bool Calculando
    {
        get => calculando;
        set
        {
            calculando = value;
            if (!value)
            {
                CalculoEstoqueMaximo = false;
                CalculoEstoqueMinimo = false;
                CalculoPrecoCusto = false;
                CalculoPrecoVenda = false;
            }

            RaisePropertyChanged(nameof(Calculando));
        }
    }

    /// <summary>
    /// Any flag set to true also opens the panel through Calculando. The other three Calculo flags
    /// behave the same way.
    /// </summary>
    public bool CalculoPrecoCusto
    {
        get => calculoPrecoCusto;
        set
        {
            calculoPrecoCusto = value;
            if (value)
            {
                Calculando = true;
            }

            RaisePropertyChanged(nameof(CalculoPrecoCusto));
        }
    }

    public bool CalculoEstoqueMinimo
    {
        get => calculoEstoqueMinimo;
        set
        {
            calculoEstoqueMinimo = value;
            if (value)
            {
                Calculando = true;
            }

            RaisePropertyChanged(nameof(CalculoEstoqueMinimo));
        }
    }

    public bool CalculoEstoqueMaximo
    {
        get => calculoEstoqueMaximo;
        set
        {
            calculoEstoqueMaximo = value;
            if (value)
            {
                Calculando = true;
            }

            RaisePropertyChanged(nameof(CalculoEstoqueMaximo));
        }
    }

    public bool CalculoPrecoVenda
    {
        get => calculoPrecoVenda;
        set
        {
            calculoPrecoVenda = value;
            if (value)
            {
                Calculando = true;
            }

            RaisePropertyChanged(nameof(CalculoPrecoVenda));
        }
    }

    public decimal PrecoCustoEstimado
    {
        get => precoCustoEstimado;
        set
        {
            precoCustoEstimado = value;
            RaisePropertyChanged(nameof(PrecoCustoEstimado));
        }
    }

    public decimal PrecoVendaEstimado
    {
        get => precoVendaEstimado;
        set
        {
            precoVendaEstimado = value;
            RaisePropertyChanged(nameof(PrecoVendaEstimado));
        }
    }

    public decimal EstoqueMinimoEstimado
    {
        get => estoqueMinimoEstimado;
        set
        {
            estoqueMinimoEstimado = value;
            RaisePropertyChanged(nameof(EstoqueMinimoEstimado));
        }
    }

    public decimal EstoqueMaximoEstimado
    {
        get => estoqueMaximoEstimado;
        set
        {
            estoqueMaximoEstimado = value;
            RaisePropertyChanged(nameof(EstoqueMaximoEstimado));
        }
    }
    #endregion

    #region Paging
    /// <summary>
    /// The movement history is paged separately from the item list. These fields back its page
    /// count and current page.
    /// </summary>
    private int pageCountMovimentos;
    private int currentPageMovimentos;

    /// <summary>
    /// Each paging command is tied to a can-execute check, and those checks are re-queried only
    /// after a page has loaded.
    /// </summary>
    private void CommandsMovimentos()
    {
        FirstPageMovimentosCommand = new RelayCommand(FirstPageMovimentos, CanFirstPageMovimentos);
        LastPageMovimentosCommand = new RelayCommand(LastPageMovimentos, CanLastPageMovimentos);
        NextPageMovimentosCommand = new RelayCommand(NextPageMovimentos, CanNextPageMovimentos);
        PreviousPageMovimentosCommand = new RelayCommand(PreviousPageMovimentos, CanPreviousPageMovimentos);
        NavigatePageMovimentosCommand = new AsyncRelayCommand<int>(NavigatePageMovimentos);
    }

    // Commands
    public RelayCommand FirstPageMovimentosCommand { get; set; }

    public RelayCommand LastPageMovimentosCommand { get; set; }
    public RelayCommand NextPageMovimentosCommand { get; set; }
    public RelayCommand PreviousPageMovimentosCommand { get; set; }
    public AsyncRelayCommand<int> NavigatePageMovimentosCommand { get; set; }

    private async void FirstPageMovimentos()
    {
        await NavigatePageMovimentos(1);
    }

    private bool CanFirstPageMovimentos()
    {
        return CurrentPageMovimentos > 1;
    }

    private async void LastPageMovimentos()
    {
        await NavigatePageMovimentos(PageCountMovimentos);
    }

    /// <summary>
    /// Example: with 3 pages this is enabled on pages 1 and 2 and disabled on page 3. With a single
    /// page it is always disabled.
    /// </summary>
    private bool CanLastPageMovimentos()
    {
        return PageCountMovimentos > 1 && CurrentPageMovimentos != PageCountMovimentos;
    }

    private async void NextPageMovimentos()
    {
        await NavigatePageMovimentos(CurrentPageMovimentos + 1);
    }

    /// <summary>
    /// Also false when PageCountMovimentos is 0 before the first load, since the current page is
    /// never below 0.
    /// </summary>
    private bool CanNextPageMovimentos()
    {
        return CurrentPageMovimentos < PageCountMovimentos;
    }

    private async void PreviousPageMovimentos()
    {
        await NavigatePageMovimentos(CurrentPageMovimentos - 1);
    }

    private bool CanPreviousPageMovimentos()
    {
        return CurrentPageMovimentos > 1;
    }

    /// <summary>
    /// Sets the requested page before the request so the query carries it. Movements come five per
    /// page for the selected item, filtered by dates and the enum behind Natureza.
    /// </summary>
    private async Task NavigatePageMovimentos(int page)
    {
        CurrentPageMovimentos = page;

        Result<SearchedInfo<MovimentoEstoqueDTO>> result = await (Controller as ItemEstoqueController)!.GetMovimentosItem(new SearchMovimentoEstoqueInfo()
        {
            Take = 5,
            IdItem = SelectedItem?.Id,
            DataMovimentoInicio = DataMovimentoInicio,
            DataMovimentoFinal = DataMovimentoFinal,
            Page = CurrentPageMovimentos,
            NaturezaMovimento = natureza
        });

        if(this.ProccessResult(result))
        {
            SearchedInfo<MovimentoEstoqueDTO>? data = result.Value;
            // With no data, the page count, list and command state keep their previous values,
            // even though CurrentPageMovimentos already changed.
            if(data is null)
            {  
                return;
            }

            PageCountMovimentos = data.PageCount;

            // A new collection replaces the old one, so the history view rebinds to exactly the
            // fetched page.
            MovimentosEstoque = new ObservableCollection<MovimentoEstoqueDTO>(data.Items ?? []);

            NotifyCanExecuteChangedMovimentos();
        }
    }
    
    private void NotifyCanExecuteChangedMovimentos()
    {
        FirstPageMovimentosCommand?.NotifyCanExecuteChanged();
        LastPageMovimentosCommand?.NotifyCanExecuteChanged();
        NextPageMovimentosCommand?.NotifyCanExecuteChanged();
        PreviousPageMovimentosCommand?.NotifyCanExecuteChanged();
    }

    public int PageCountMovimentos
    {
        get => pageCountMovimentos;
        set
        {
            pageCountMovimentos = value;
            RaisePropertyChanged(nameof(PageCountMovimentos));
        }
    }

    public int CurrentPageMovimentos
    {
        get => currentPageMovimentos;
        set
        {
            currentPageMovimentos = value;
            RaisePropertyChanged(nameof(CurrentPageMovimentos));
        }
    }
    #endregion
}
