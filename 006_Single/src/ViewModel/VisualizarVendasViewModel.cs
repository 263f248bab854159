/*
 * Drives a paged search over sales and quotes. It keeps two groups of mutually exclusive filter
 * flags: the sale type, and the scope (cash register, station or all). Date, client and code
 * fields also narrow the results, and most filter setters rerun Search. GetSearchInfo turns that
 * state into a SearchVendaInfo for the base search. Selecting a row loads its payments. Commands
 * act on the selected item: they print or preview it through the PDV bus, cancel a sale, or reopen
 * the item as a new sale.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel;

public class VisualizarVendasViewModel : BuscaBaseViewModel<VendaDTO>
{
    private bool venda;
    private bool orcamento;
    private bool allTipoVenda;
    private bool caixa;
    private bool estacao;
    private bool all;
    private ObservableCollection<CaixaDTO>? caixas;
    private CaixaDTO? selectedCaixa;
    private long? codigo;
    private DateTime? dataInicio;
    private DateTime? dataFinal;
    private ClienteDTO? cliente;
    private ObservableCollection<ItemPagamentoVendaDTO>? pagamentos;

    public RelayCommand PrintCommand { get; set; }

    public RelayCommand ViewPdfCommand { get; set; }

    public RelayCommand CancelarCommand { get; set; }

    public RelayCommand VenderCommand { get; set; }
    
    public bool ControlaCaixa => Session.Pdv?.ControlaCaixa ?? false;

    public Single.Interfaces.IPdvBus? PdvBus => Session.PdvBus;

    /// <summary>
    /// The Venda, Orcamento and AllTipoVenda setters work as one radio group. Turning one on clears
    /// the other two backing fields without raising their notifications and runs Search. Turning
    /// one off only stores the value and does not search.
    /// </summary>
    public bool Venda
    {
        get => venda;
        set
        {
            venda = value;
            RaisePropertyChanged(nameof(Venda));
            if (value)
            {
                orcamento = false;
                allTipoVenda = false;
                Search();
            }
        }
    }

    public bool Orcamento
    {
        get => orcamento;
        set
        {
            orcamento = value;
            RaisePropertyChanged(nameof(Orcamento));
            if (value)
            {
                venda = false;
                allTipoVenda = false;
                Search();
            }
        }
    }

    public bool AllTipoVenda
    {
        get => allTipoVenda;
        set
        {
            allTipoVenda = value;
            RaisePropertyChanged(nameof(AllTipoVenda));
            if (value)
            {
                venda = false;
                orcamento = false;
                Search();
            }
        }
    }

    /// <summary>
    /// Same radio-group rule as the sale-type flags, applied to the scope filter read by
    /// GetSearchInfo: Caixa filters by SelectedCaixa, Estacao by the session's PDV, and All adds
    /// neither.
    /// </summary>
    public bool Caixa
    {
        get => caixa;
        set
        {
            caixa = value;
            RaisePropertyChanged(nameof(Caixa));
            if (value)
            {
                estacao = false;
                all = false;
                Search();
            }
        }
    }

    public bool Estacao
    {
        get => estacao;
        set
        {
            estacao = value;
            RaisePropertyChanged(nameof(Estacao));
            if (value)
            {
                caixa = false;
                all = false;
                Search();
            }
        }
    }

    public bool All
    {
        get => all;
        set
        {
            all = value;
            RaisePropertyChanged(nameof(All));
            if (value)
            {
                caixa = false;
                estacao = false;
                Search();
            }
        }
    }

    public ObservableCollection<CaixaDTO>? Caixas
    {
        get => caixas;

        set
        {
            caixas = value;
            RaisePropertyChanged(nameof(Caixas));
        }
    }
    public CaixaDTO? SelectedCaixa
    {
        get => selectedCaixa;
        set
        {
            selectedCaixa = value;
            RaisePropertyChanged(nameof(SelectedCaixa));
            Search();
        }
    }

    /// <summary>
    /// Exposed as text for binding. Blank or whitespace clears the filter, and other text goes
    /// through long.Parse, so it must be a whole number that fits in a long. For example, "42"
    /// stores 42 and reads back as "42".
    /// </summary>
    public string? Codigo
    {
        get => codigo is null ? string.Empty : $"{codigo}";
        set
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                codigo = long.Parse(value);
            }
            else
            {
                codigo = null;
            }
            RaisePropertyChanged(nameof(Codigo));
            Search();
        }
    }

    public DateTime? DataInicio
    {
        get => dataInicio;
        set
        {
            dataInicio = value;
            RaisePropertyChanged(nameof(DataInicio));
            Search();
        }
    }

    public DateTime? DataFinal
    {
        get => dataFinal;
        set
        {
            dataFinal = value;
            RaisePropertyChanged(nameof(DataFinal));
            Search();
        }
    }

    public ClienteDTO? Cliente
    {
        get => cliente;
        set
        {
            cliente = value;
            RaisePropertyChanged(nameof(Cliente));
            Search();
        }
    }

    public ObservableCollection<ItemPagamentoVendaDTO>? Pagamentos { get => pagamentos; set { pagamentos = value; RaisePropertyChanged(nameof(Pagamentos)); } }

    public VisualizarVendasViewModel(ISessionService session) : base(session)
    {
        PrintCommand = new RelayCommand(Print, CanPrint);
        ViewPdfCommand = new RelayCommand(ViewPdf);
        CancelarCommand = new RelayCommand(Cancelar);
        VenderCommand = new RelayCommand(Vender);
        // The message only sets one flag and leaves the other two as they were. It does not run
        // Search, and it notifies all three properties so the view reflects the fields.
        WeakReferenceMessenger.Default.Register<VisualizarVendaMsg>(this, (r, m) =>
        {
            if(m.TipoVenda == TipoVendaPdv.Venda)
            {
                venda = true;
            }
            else if(m.TipoVenda == TipoVendaPdv.Orcamento)
            {
                orcamento = true;
            }
            else
            {
                allTipoVenda = true;
            }

            RaisePropertyChanged(nameof(Venda));
            RaisePropertyChanged(nameof(Orcamento));
            RaisePropertyChanged(nameof(AllTipoVenda));
        });
    }

    /// <summary>
    /// Fetches the full record from the controller that matches the item's type, a movement for
    /// sales or a service for quotes, then prints it. If the type matches neither, or the fetch
    /// fails, entity stays null and is still passed to Imprimir.
    /// </summary>
    private async void Print()
    {
        if (Session.PdvBus is null || SelectedItem is null) return;
        Dominio.Interface.IEntity? entity = null;
        if (SelectedItem.TipoVenda == TipoVendaPdv.Venda)
        {
            var result = await ApiHandler.MovimentoController().Get(SelectedItem.Id);
            if (this.ProccessResult(result))
            {
                entity = result.Value!;
            }
        }
        else if (SelectedItem.TipoVenda == TipoVendaPdv.Orcamento)
        {
            var result = await ApiHandler.ServicoController().Get(SelectedItem.Id);
            if (this.ProccessResult(result))
            {
                entity = result.Value!;
            }
        }
        var printRes = await Session.PdvBus.Imprimir(entity, 1, false);
        this.ProccessResult(printRes);
    }

    /// <summary>
    /// Same flow as Print, except that it passes true as the last argument to Imprimir.
    /// </summary>
    private async void ViewPdf()
    {
        if (Session.PdvBus is null || SelectedItem is null) return;
        Dominio.Interface.IEntity? entity = null;
        if (SelectedItem.TipoVenda == TipoVendaPdv.Venda)
        {
            var result = await ApiHandler.MovimentoController().Get(SelectedItem.Id);
            if (this.ProccessResult(result))
            {
                entity = result.Value!;
            }
        }
        else if (SelectedItem.TipoVenda == TipoVendaPdv.Orcamento)
        {
            var result = await ApiHandler.ServicoController().Get(SelectedItem.Id);
            if (this.ProccessResult(result))
            {
                entity = result.Value!;
            }
        }
        var printRes = await Session.PdvBus.Imprimir(entity, 1, true);
        this.ProccessResult(printRes);
    }

    /// <summary>
    /// Depends only on a printer being configured. SelectItem calls NotifyCanExecuteChanged so the
    /// button state is re-evaluated.
    /// </summary>
    private bool CanPrint()
    {
        if (string.IsNullOrWhiteSpace(Session.Settings?.Printer)) return false;
        return true;
    }

    /// <summary>
    /// Modal is raised only while the blocking confirmation is open. Search runs whether or not the
    /// user confirmed, which refreshes the list after a cancellation.
    /// </summary>
    private async void Cancelar()
    {
        if (SelectedItem is null) return;
        Modal = true;
        var res = DialogHelper.YesOrNo("Deseja realmente cancelar essa operação?");
        Modal = false;
        if (res)
        {
            if (SelectedItem.TipoVenda == TipoVendaPdv.Venda)
            {
                await CancelarMovimento(SelectedItem.Id);
            }
            else if(SelectedItem.TipoVenda == TipoVendaPdv.Orcamento)
            {
                await CancelarServico();
            }
        }
        Search();
    }

    /// <summary>
    /// Loads the movement first because MovimentoHelper.Cancelar works on the full record rather
    /// than the id. Failures at either step surface as error notifications via ProccessResult.
    /// </summary>
    private async Task CancelarMovimento(Guid idMovimento)
    {
        var resultMovimento = await ApiHandler.MovimentoController().Get(idMovimento);
        if (!this.ProccessResult(resultMovimento))
            return;
        var movimento = resultMovimento.Value!;

        var helper = new MovimentoHelper(Session);
        var cancelarMovimento = await helper.Cancelar(movimento);
        this.ProccessResult(cancelarMovimento);
    }

    private async Task CancelarServico()
    { 
        await Task.Delay(0);
    }

    /// <summary>
    /// A sale can only be reopened when its type equals the PDV configuration's type. On success
    /// the dialog is closed and AbrirVendaMsg is sent so the sale screen takes over.
    /// </summary>
    private async void Vender()
    {
        if (SelectedItem is null)
            return;
        if (Session.ConfiguracaoPdv?.TipoVenda != SelectedItem.TipoVenda)
        {
            Notification("Tipo do Orçamento difere do Tipo da Venda", NotificationMsg.NotificationType.Error);
            return;
        }
        if (Session.PdvBus is null)
        {
            Notification("Pdv não configurado", NotificationMsg.NotificationType.Error);
            return;
        }
        
        var abrirVendaRes = await Session.PdvBus.AbrirVenda(SelectedItem);
        if (this.ProccessResult(abrirVendaRes))
        {
            WeakReferenceMessenger.Default.Send(new CloseDialogMsg());
            WeakReferenceMessenger.Default.Send(new AbrirVendaMsg());
        }
    }

    /// <summary>
    /// Backing fields are set directly so that only the single Search at the end runs. The
    /// notifications then refresh the view.
    /// </summary>
    protected override async void Loaded()
    {
        RaisePropertyChanged(nameof(ControlaCaixa));

        if (ControlaCaixa)
        {
            caixa = true;
            // If the bus is missing or GetCaixas fails, caixa stays true with no SelectedCaixa, so
            // GetSearchInfo sends Guid.Empty as IdCaixa.
            if (PdvBus is not null && await PdvBus.GetCaixas() is var caixasRes && this.ProccessResult(caixasRes))
            {
                var caixas = new ObservableCollection<CaixaDTO>();
                foreach (var caixaDTO in caixasRes.Value!)
                {
                    caixas.Add(caixaDTO);
                }
                Caixas = caixas;
                // Assigned through the field because the property setter would trigger an extra
                // Search.
                selectedCaixa = Caixas.FirstOrDefault();
            }
        }
        else
        {
            caixa = false;
            estacao = false;
            all = false;
        }
        RaisePropertyChanged(nameof(SelectedCaixa));
        RaisePropertyChanged(nameof(Caixa));
        RaisePropertyChanged(nameof(Estacao));
        RaisePropertyChanged(nameof(All));
        Search();
    }

    /// <summary>
    /// After the base loads a page, the first row is selected, which also loads its payments. An
    /// empty page selects null.
    /// </summary>
    protected override async Task NavigatePage(int page)
    {
        await base.NavigatePage(page);
        SelectItem(Items?.FirstOrDefault());
    }

    /// <summary>
    /// Pagamentos is reset before the await, so the previous row's payments are not shown while the
    /// new ones load or if the request fails.
    /// </summary>
    protected override async void SelectItem(VendaDTO? item)
    {
        base.SelectItem(item);
        Pagamentos = [];
        if (item is not null)
        {
            // VendaInfo needs the type because sales and quotes keep payments separately. If the
            // type is missing, it defaults to Venda.
            var vendaRes = await ApiHandler.VendaController().GetPagamentos(new VendaInfo { Id = item?.Id, TipoVenda = item?.TipoVenda ?? TipoVendaPdv.Venda });
            if (this.ProccessResult(vendaRes))
            {
                var pg = new ObservableCollection<ItemPagamentoVendaDTO>();
                foreach (var en in vendaRes.Value!)
                {
                    pg.Add(en);
                }
                Pagamentos = pg;
            }
        }
        PrintCommand?.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Builds a request for 20 rows per page, newest first. Example: with ControlaCaixa on, Caixa
    /// set and SelectedCaixa null, IdCaixa is Guid.Empty, and TipoVenda comes from the PDV
    /// configuration. With ControlaCaixa off, both IdCaixa and TipoVenda are null.
    /// </summary>
    protected override ISearchInfo GetSearchInfo()
    {
        var info = new SearchVendaInfo
        {
            IdCaixa = Caixa ? (SelectedCaixa?.Id ?? Guid.Empty) : null,
            IdPdv = Estacao ? Session.Pdv?.Id : null,
            TipoVenda = ControlaCaixa ? Session.ConfiguracaoPdv?.TipoVenda : null,
            DataInicio = DataInicio,
            DataFinal = DataFinal,
            IdCliente = Cliente?.Id,
            Codigo = codigo,
            Take = 20,
            Page = CurrentPage,
            OrderBy = OrderBy.DescendingIncremental
        };
        // Nature filters from the PDV configuration apply only when the cash register is
        // controlled. The Orcamento flag is set either way.
        if (Venda)
        {
            if (ControlaCaixa)
            {
                info.IdNaturezaOperacao = Session.ConfiguracaoPdv?.NaturezaVenda?.Id;
                info.IdNaturezaServico = Session.ConfiguracaoPdv?.NaturezaServicoVenda?.Id;
            }
            info.Orcamento = false;
        }
        else if (Orcamento)
        {
            if (ControlaCaixa)
            {
                info.IdNaturezaOperacao = Session.ConfiguracaoPdv?.NaturezaOrcamento?.Id;
                info.IdNaturezaServico = Session.ConfiguracaoPdv?.NaturezaServicoOrcamento?.Id;
            }
            info.Orcamento = true;
        }
        else
        {
            // For AllTipoVenda, both nature filters are cleared and Orcamento keeps its default
            // value.
            info.IdNaturezaOperacao = null;
            info.IdNaturezaServico = null;
        }
        return info;
    }
}
