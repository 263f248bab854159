/*
 * Drives the point-of-sale screen by binding UI commands to a PDV bus that lives in the session
 * and holds the current sale or quote, with its items, client and employee. A small state machine
 * (None, Venda, Orcamento) tracks whether an operation is open, and setting it back to None resets
 * the bus. Totals and labels are read from the bus each time they are bound. A ReloadPdvMsg first
 * makes sure a station is bound to this device, opening a modal to select or create one when
 * needed, then builds the bus and counts fiscal document errors. Finalising runs validation, an
 * optional CPF/CNPJ prompt and then the bus's own finalisation.
 */
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Interface;
using ApiClient;
using Dominio.Results;
using Single.Extensions;
using Single.Factory;
using Single.Helper;
using Single.Interfaces;
using Single.Messages;
using Single.Model;
using Single.Model.Enumerations;
using Single.Services;

namespace Single.ViewModel;

[Dominio.Attributes.Module(Modules.PDV, SubModules.Caixa)]
public class MainPdvViewModel : ViewModelBase
{
    /// <summary>
    /// Reads and writes go through the session, so the bus and the sale it holds are shared with
    /// anything else using the same session instead of being owned here.
    /// </summary>
    protected IPdvBus PdvBus
    {
        get => Session.PdvBus;
        set => Session.SetPdvBus(value);
    }

    /// <summary>
    /// Wires each command to its handler. Only MesaCommand and NfeCommand have CanExecute checks,
    /// and RaiseChanged re-evaluates them. Both messenger subscriptions use WeakReferenceMessenger,
    /// so they do not keep this instance alive.
    /// </summary>
    public MainPdvViewModel(ISessionService session) : base(session)
    {
        MouseEnterCommand = new RelayCommand<string>(MouseEnter);
        MouseLeaveCommand = new RelayCommand(MouseLeave);
        AbrirFecharCaixaCommand = new RelayCommand(AbrirFecharCaixa);
        AbrirVendaCommand = new RelayCommand(AbrirVenda);
        AbrirOrcamentoCommand = new RelayCommand(AbrirOrcamento);
        SalvarComoCommand = new RelayCommand(SalvarComo);
        VisualizarVendaCommand = new RelayCommand(VisualizarVenda);
        SuprimentoCommand = new RelayCommand(Suprimento);
        SangriaCommand = new RelayCommand(Sangria);
        RecebimentoCommand = new RelayCommand(Recebimento);
        PagamentoCommand = new RelayCommand(Pagamento);
        ArquivarCommand = new RelayCommand(Arquivar);
        SelectProdutoCommand = new RelayCommand(SelectProduto);
        SelectItemVendaCommand = new RelayCommand<ItemVenda>(SelectProduto);
        FinalizarOperacaoCommand = new RelayCommand(FinalizarOperacao);
        CancelarOperacaoCommand = new RelayCommand(CancelarOperacao);
        BuscarVendaCommand = new RelayCommand(BuscarVenda);
        AddProdutoCommand = new RelayCommand(AddProduto);
        MinusQuantidadeCommand = new RelayCommand<ItemVenda>(MinusQuantidade);
        PlusQuantidadeCommand = new RelayCommand<ItemVenda>(PlusQuantidade);
        OpenProdutoCommand = new RelayCommand<ItemVenda>(OpenProduto);
        RemoverItemCommand = new RelayCommand<ItemVenda>(RemoverItem);
        DescontoCommand = new RelayCommand(Desconto);
        AcrescimoCommand = new RelayCommand(Acrescimo);
        SelectClienteCommand = new RelayCommand(SelectCliente);
        RemoveClienteCommand = new RelayCommand(RemoveCliente);
        SelectFuncionarioCommand = new RelayCommand(SelectFuncionario);
        RemoveFuncionarioCommand = new RelayCommand(RemoveFuncionario);
        SwapNfeNfceCommand = new RelayCommand(SwapNfeNfce);
        EmularPdvCommand = new RelayCommand(EmularPdv);
        MesaCommand = new RelayCommand(Mesa, CanMesa);
        NfeCommand = new RelayCommand(Nfe, CanNfe);
        ConfiguracaoCommand = new RelayCommand(Configuracao);
        ProdutosCommand = new RelayCommand(ProdutosDialog);
        GerencialCommand = new RelayCommand(Gerencial);
        SairCommand = new RelayCommand(Sair);
        SaveNewPdvCommand = new RelayCommand(SaveNewPdv);
        SetPdvCommand = new RelayCommand(SetPdv);

        // Default quantity for the next item entered; AddProduto resets it to 1 after every add.
        Quantidade = 1;

        // Until a product is selected, the unit list offers every UnidadeMedida value.
        // SelectProduto later replaces it with the product's own units.
        UnidadesMedida ??= [];
        foreach (UnidadeMedida unidadeMedida in Enum.GetValues<UnidadeMedida>())
        {
            UnidadesMedida.Add(unidadeMedida);
        }

        // A reload request re-runs the station checks and refreshes every bound property.
        WeakReferenceMessenger.Default.Register<ReloadPdvMsg>(this, (r, m) =>
        {
            Load();
        });

        // Unlike AbrirVenda, this handler neither calls CheckCaixa nor PdvBus.AbrirVenda. It only
        // switches the state, recalculates totals and moves focus to product entry.
        WeakReferenceMessenger.Default.Register<AbrirVendaMsg>(this, (r, m) =>
        {
            State = CurrentState.Venda;
            CalcularTotais();
            PdvFocusHelper.FocusProduto();
        });
    }

    /// <summary>
    /// Order matters here: CheckEstacao may create the bus, and CheckFiscal returns early when
    /// there is none. SelectPdv and CheckFiscal are async void and not awaited, so RaiseChanged
    /// runs before their results arrive. Their own property setters raise notifications later.
    /// </summary>
    private void Load()
    {
        CheckEstacao();
        CheckFiscal();
        RaiseChanged();
    }

    /// <summary>
    /// With no station in the session, this opens the selection modal; otherwise it clears the
    /// forced selection. The bus is created only when a configured station exists and no bus is
    /// present yet, so an existing bus and its open sale survive a reload.
    /// </summary>
    private void CheckEstacao()
    {
        if(Session.Pdv is null)
        {
            SelectPdv();
        }
        else
        {
            ForcePdvSelection = false;
        }

        if(Session.Pdv?.ConfiguracaoPdv is not null && PdvBus is null)
        {
            PdvBus = PdvFactory.CreatePdv(Session);
        }
    }

    /// <summary>
    /// Only fiscal stations query the server for this station's documents that were rejected or
    /// have errors. The total count feeds ErrorsNFe. When ProccessResult returns false, the
    /// previous count stays.
    /// </summary>
    private async void CheckFiscal()
    {
        if(PdvBus?.IsPDVFiscal() is not true)
        {
            return;
        }

        var getNfeErrors = await ApiHandler.MovimentoController().SearchNfe(new SearchNfeInfo
        {
            RejeitadaOuComErro = true,
            IdPdv = Session.Pdv?.Id
        });

        if (getNfeErrors.ProccessResult(this))
        {
            ErrorsNFe = getNfeErrors.Value.TotalCount;
        }
    }

    /// <summary>
    /// Raises notifications for every property computed from the session or bus, because those have
    /// no setters of their own to notify.
    /// </summary>
    private void RaiseChanged()
    {
        RaisePropertyChanged(nameof(Cliente));
        RaisePropertyChanged(nameof(Funcionario));
        RaisePropertyChanged(nameof(UserImage));
        RaisePropertyChanged(nameof(UserName));
        RaisePropertyChanged(nameof(EmpresaImage));
        RaisePropertyChanged(nameof(Itens));
        RaisePropertyChanged(nameof(Caixa));
        RaisePropertyChanged(nameof(Pdv));
        RaisePropertyChanged(nameof(NaturezaVenda));
        RaisePropertyChanged(nameof(NaturezaOrcamento));
        RaisePropertyChanged(nameof(CanNfeNfce));
        RaisePropertyChanged(nameof(TextNfeNfce));
        RaisePropertyChanged(nameof(IsSuporte));
        RaisePropertyChanged(nameof(ConfiguracaoPdv));

        // CanExecute for these two commands depends on the bus and the company, so WPF must
        // re-query them after a reload or a bus change.
        NfeCommand?.NotifyCanExecuteChanged();
        MesaCommand?.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Setting ForcePdvSelection shows the modal before the lists load. The available list is
    /// emptied first, so the preselection below yields null when the request fails.
    /// </summary>
    private async void SelectPdv()
    {
        ForcePdvSelection = true;

        AvailablePdvs = [];
        var getPdvsResult = await ApiHandler.PdvController().GetAvailable();
        if (getPdvsResult.ProccessResult(this))
        {
            var avaibles = new ObservableCollection<PdvDTO>();
            foreach (var pdv in getPdvsResult.Value)
            {
                avaibles.Add(pdv);
            }

            AvailablePdvs = avaibles;
        }

        AvailablePdv = AvailablePdvs.FirstOrDefault();

        // When IsSuporte is true, stations already in use are loaded too; they feed the EmularPdv
        // path.
        if (IsSuporte)
        {
            NonAvailablePdvs = [];
            var getAllPdvsResult = await ApiHandler.PdvController().GetNonAvailable();
            if (getAllPdvsResult.ProccessResult(this))
            {
                var nonAvaibles = new ObservableCollection<PdvDTO>();
                foreach (var pdv in getAllPdvsResult.Value)
                {
                    nonAvaibles.Add(pdv);
                }

                NonAvailablePdvs = nonAvaibles;
            }

            NonAvailablePdv = NonAvailablePdvs.FirstOrDefault();
        }

        // Lists the installed printer names with a blank entry inserted at index 0. Printer is
        // raised again so the binding re-reads the stored setting against the new list.
        Printers = PrinterSettings.InstalledPrinters.Cast<string>().ToList();
        Printers.Insert(0, string.Empty);
        RaisePropertyChanged(nameof(Printer));
    }

    #region Commands

    public RelayCommand<string> MouseEnterCommand { get; set; }
    public RelayCommand MouseLeaveCommand { get; set; }
    public RelayCommand AbrirFecharCaixaCommand { get; set; }
    public RelayCommand AbrirVendaCommand { get; set; }
    public RelayCommand AbrirOrcamentoCommand { get; set; }
    public RelayCommand FinalizarOperacaoCommand { get; set; }
    public RelayCommand SalvarComoCommand { get; set; }
    public RelayCommand CancelarOperacaoCommand { get; set; }
    public RelayCommand VisualizarVendaCommand { get; set; }
    public RelayCommand SuprimentoCommand { get; set; }
    public RelayCommand SangriaCommand { get; set; }
    public RelayCommand RecebimentoCommand { get; set; }
    public RelayCommand PagamentoCommand { get; set; }
    public RelayCommand BuscarVendaCommand { get; set; }
    public RelayCommand SelectProdutoCommand { get; set; }
    public RelayCommand<ItemVenda> SelectItemVendaCommand { get; set; }
    public RelayCommand<ItemVenda> RemoverItemCommand { get; set; }
    public RelayCommand DescontoCommand { get; set; }
    public RelayCommand AcrescimoCommand { get; set; }
    public RelayCommand ConfiguracaoCommand { get; set; }
    public RelayCommand ProdutosCommand { get; set; }
    public RelayCommand ArquivarCommand { get; set; }
    public RelayCommand SairCommand { get; set; }
    public RelayCommand AddProdutoCommand { get; set; }
    public RelayCommand SelectClienteCommand { get; set; }
    public RelayCommand RemoveClienteCommand { get; set; }
    public RelayCommand SelectFuncionarioCommand { get; set; }
    public RelayCommand RemoveFuncionarioCommand { get; set; }
    public RelayCommand GerencialCommand { get; set; }
    public RelayCommand<ItemVenda> OpenProdutoCommand { get; set; }
    public RelayCommand NfeCommand { get; set; }
    public RelayCommand MesaCommand { get; set; }
    public RelayCommand<ItemVenda> MinusQuantidadeCommand { get; set; }
    public RelayCommand<ItemVenda> PlusQuantidadeCommand { get; set; }
    public RelayCommand SwapNfeNfceCommand { get; set; }

    #endregion

    #region Events

    /// <summary>
    /// The command parameter is a description text. It is converted to the nested Action enum by
    /// that description and stored in ActionMouseOver.
    /// </summary>
    private void MouseEnter(string action)
    {
        ActionMouseOver = action.GetEnumFromDescription<Action>();
    }

    private void MouseLeave()
    {
        ActionMouseOver = Action.None;
    }

    /// <summary>
    /// Decreasing an item at 1 or less never reaches zero; it goes to RemoverItem, which asks for
    /// confirmation. For example, 3 becomes 2, while 1 (or 0.5) shows the removal prompt, and
    /// declining that prompt leaves the item unchanged.
    /// </summary>
    private void MinusQuantidade(ItemVenda itemVenda)
    {
        if (itemVenda is null) return;

        if (itemVenda.Quantidade <= 1)
        {
            RemoverItem(itemVenda);
        }
        else
        {
            itemVenda.Quantidade--;
            CalcularTotais();
        }
    }

    /// <summary>
    /// Adds one unit with no upper bound checked here, then refreshes totals.
    /// </summary>
    private void PlusQuantidade(ItemVenda itemVenda)
    {
        if (itemVenda is null) return;

        itemVenda.Quantidade++;
        CalcularTotais();
    }

    #endregion

    #region Actions

    /// <summary>
    /// Whether the session currently holds a Caixa decides which dialog opens. Caixa is raised
    /// afterwards because it is read straight from the session.
    /// </summary>
    private void AbrirFecharCaixa()
    {
        if (Session.Caixa is null)
        {
            DialogPdvHelper.AbrirCaixa();
        }
        else
        {
            DialogPdvHelper.FecharCaixa();
        }

        RaisePropertyChanged(nameof(Caixa));
    }

    /// <summary>
    /// Proceeds only when CheckCaixa passes. Setting State also raises every derived property.
    /// CanNfeNfce and TextNfeNfce are raised again after AbrirVenda so they reflect the bus once
    /// the sale is open.
    /// </summary>
    private void AbrirVenda()
    {
        if (CheckCaixa())
        {
            State = CurrentState.Venda;
            PdvBus?.AbrirVenda(PdvVenda.Venda);

            PdvFocusHelper.FocusProduto();

            RaisePropertyChanged(nameof(CanNfeNfce));
            RaisePropertyChanged(nameof(TextNfeNfce));
        }
    }

    /// <summary>
    /// Same flow as AbrirVenda but for a quote. NF-e/NFC-e swapping is never offered in this state,
    /// because CanNfeNfce requires Venda.
    /// </summary>
    private void AbrirOrcamento()
    {
        if (CheckCaixa())
        {
            State = CurrentState.Orcamento;
            PdvBus?.AbrirVenda(PdvVenda.Orcamento);

            PdvFocusHelper.FocusProduto();
        }
    }

    /// <summary>
    /// Validates items and required parties, optionally captures the customer's document, then lets
    /// the bus finalise. On success the state returns to None, which resets the bus. Each of the
    /// three failure exits undoes the nature flip made by SalvarComo.
    /// </summary>
    private async void FinalizarOperacao()
    {
        // The flag is copied and cleared before any await, so another call that starts while this
        // one waits does not inherit it.
        bool salvarComo = _salvarComo;
        _salvarComo = false;

        if (Validate(true) is false)
        {
            if (salvarComo) PdvBus?.SetNaturezaOperacaoOposta();
            return;
        }

        var checkCliente = await CheckCliente();

        

        if (!checkCliente.IsSuccess)
        {
            if (salvarComo) PdvBus?.SetNaturezaOperacaoOposta();
            Notification(
                $"{checkCliente.Error}",
                NotificationMsg.NotificationType.Error);

            return;
        }

        var finalizarOperacao = await PdvBus.FinalizarOperacao();

        // Success needs both a processed result and a true value. A false value is treated like a
        // failure when undoing SalvarComo.
        if(finalizarOperacao.ProccessResult(this) && finalizarOperacao.Value)
        {
            State = CurrentState.None;
        }
        else if (salvarComo)
        {
            PdvBus?.SetNaturezaOperacaoOposta();
        }

        // Runs on every path past the client check, so totals and focus refresh even when
        // finalisation fails.
        CalcularTotais();
        PdvFocusHelper.FocusProduto();
    }

    /// <summary>
    /// Succeeds with no change unless CpfNota is on and the client is missing or the default one.
    /// If the user agrees and types a document, a blank entry still counts as success; otherwise
    /// the client is looked up by that document. An unknown document creates a non-contributor
    /// client (a natural person when IsCpf matches, else a legal person) and saves it. If that save
    /// fails, the sale falls back to the default consumer and the error is returned.
    /// </summary>
    private async Task<Result<bool>> CheckCliente()
    {
        if (Session.ConfiguracaoPdv?.CpfNota is true)
        {
            if (Cliente is null || Cliente.Padrao is true)
            {
                var yesOrNo = DialogHelper.YesOrNo("Adicionar CPF/CNPJ na nota?");
                if (yesOrNo)
                {
                    string? input = DialogPdvHelper.Cpf();
                    if (string.IsNullOrWhiteSpace(input))
                    {
                        // Returning a plain bool relies on Result<bool> converting implicitly from
                        // a value.
                        return true;
                    }

                    Result<PessoaDTO> result = await ApiHandler.PessoasController().GetByDoc(input);
                    if (!result.IsSuccess)
                    {
                        return Result<bool>.Fail(result.Error);
                    }

                    if (result.Value is not null)
                    {
                        SetCliente(new ClienteDTO(result.Value));
                    }
                    else
                    {
                        var customer = new ClienteDTO
                        {
                            DocIdentificacao = input,
                            IndicadorIe = IndicadorIe.NaoContribuinte,
                            Natureza = input.IsCpf() ? NaturezaPessoa.PessoaFisica : NaturezaPessoa.PessoaJuridica
                        };

                        // The client must be set on the bus before saving, because Save receives
                        // the Cliente property, which reads back from the bus.
                        SetCliente(customer);

                        Result<ClienteDTO> saveResult = await ApiHandler.ClientesController().Save(Cliente);
                        if (!saveResult.IsSuccess)
                        {
                            SetCliente(Session.ConsumidorPadrao);
                            return Result<bool>.Fail(saveResult.Error);
                        }

                        // The saved instance replaces the local one, so the sale holds what the
                        // server returned.
                        SetCliente(saveResult.Value);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Runs three checks in order, each reached only if the previous one passed: at least one
    /// non-filler item, a non-default client when the configuration requires one, and an employee
    /// when required. For the two party checks, a search dialog offers an immediate fix. Picking a
    /// non-default record makes the check pass, while cancelling leaves it failed. showMessage only
    /// silences the empty-items message; the party messages always show.
    /// </summary>
    private bool Validate(bool showMessage)
    {
        // Filler rows do not count. Without a bus, Itens is null and the check fails.
        bool valid = Itens?.Any(x => x.Filler is not true) is true;
        if(valid is not true && showMessage)
        {
            Notification(
                        $"Adicione ao menos um item",
                        NotificationMsg.NotificationType.Error);
        }

        if (valid)
        {
            if (ConfiguracaoPdv?.ObrigarInformarConsumidor is true)
            {
                if (Cliente is null || Cliente.Padrao is true)
                {
                    valid = false;

                    Notification(
                        $"Cliente não informado",
                        NotificationMsg.NotificationType.Error);

                    var cliente = DialogHelper.Search<ClienteDTO>(Session);
                    // A cancelled search returns null, and null is not equal to false, so the
                    // check stays failed.
                    if (cliente?.Padrao == false)
                    {
                        PdvBus.SetCliente(cliente);
                        valid = true;
                    }
                }
            }
        }

        if (valid)
        {
            // Only a null employee is tested here, so any assigned employee passes, unlike the
            // client check, which also rejects the default one.
            if (ConfiguracaoPdv?.ObrigarInformarVendedor is true && Funcionario is null)
            {
                valid = false;

                Notification(
                    $"Funcionário não informado",
                    NotificationMsg.NotificationType.Error);

                var funcionario = DialogHelper.Search<FuncionarioDTO>(Session);
                if (funcionario?.Padrao == false)
                {
                    PdvBus.SetFuncionario(funcionario);
                    valid = true;
                }
            }
        }

        return valid;
    }

    /// <summary>
    /// Set only by SalvarComo and consumed by the next FinalizarOperacao call.
    /// </summary>
    private bool _salvarComo = false;

    /// <summary>
    /// This flips the bus to the opposite nature of operation before finalising. If finalising then
    /// does not complete inside FinalizarOperacao, the nature is flipped back.
    /// </summary>
    private void SalvarComo()
    {
        // Without a bus there is nothing to flip, so the flag stays false and FinalizarOperacao
        // flips nothing back.
        _salvarComo = PdvBus is not null;
        PdvBus?.SetNaturezaOperacaoOposta();
        FinalizarOperacao();
    }

    /// <summary>
    /// After confirmation, setting State to None cancels through the state setter. The bus is then
    /// also cancelled directly and totals are refreshed.
    /// </summary>
    private void CancelarOperacao()
    {
        bool yes = DialogHelper.YesOrNo("Deseja realmente cancelar esta operação");
        if (yes)
        {
            State = CurrentState.None;
            PdvBus?.CancelarOperacao();
            CalcularTotais();
        }
    }

    /// <summary>
    /// Opens the item's product editor through the bus. In a fiscal sale, the item is then checked
    /// against fiscal rules before totals refresh.
    /// </summary>
    private void OpenProduto(ItemVenda itemVenda)
    {
        if (itemVenda is null) return;

        PdvBus.OpenProduto(itemVenda);
        if (PdvBus.IsVendaFiscal())
        {
            itemVenda.ValidateItemVendaFiscal();
        }

        CalcularTotais();
    }
    
    /// <summary>
    /// No result does nothing, exactly one result is selected directly, and several results open
    /// the popup with that set, so no second search is needed.
    /// </summary>
    public async void SelectProduto()
    {
        var search = await SearchItems();
        if(search.ProccessResult(this))
        {
            var items = search.Value;

            if(items.Count == 0)
            {
                return;
            }

            if(items.Count == 1)
            {
                SelectProduto(items[0]);
            } 
            else
            {
                SearchProdutos(items);
            }
        }
    }

    /// <summary>
    /// Called with null when the search text changes while the popup is open. In that case it
    /// searches again with the current text and returns quietly if ProccessResult fails. Results
    /// are copied into a new collection, so the popup binding sees a replaced list.
    /// </summary>
    public async void SearchProdutos(List<ItemVenda>? items)
    {
        if (items is null)
        {
            var search = await SearchItems();
            if (search.ProccessResult(this))
            {
                items = search.Value;
            }
            else
            {
                return;
            }
        }

        var list = new ObservableCollection<ItemVenda>();
        foreach (var item in items)
        {
            list.Add(item);
        }

        Produtos = list;

        PdvFocusHelper.OpenProdutoPopUp();
    }

    /// <summary>
    /// Searches the bus with the current TextSearchProduto; a bus must exist.
    /// </summary>
    public async Task<Result<List<ItemVenda>>> SearchItems()
    {
        return await PdvBus.SearchItems(TextSearchProduto);
    }

    /// <summary>
    /// Selects a product for entry rather than adding it outright. The unit list becomes the
    /// product's units, or only Unidade when it has none. CalcularTotais is handed to the item as a
    /// callback, so the item's own edits can refresh the totals here.
    /// </summary>
    public void SelectProduto(ItemVenda? produto)
    {
        if (produto is null) return;

        UnidadesMedida = [];
        foreach (var unidadeMedida in produto.UnidadesMedida ?? [UnidadeMedida.Unidade])
        {
            UnidadesMedida.Add(unidadeMedida);
        }
        UnidadeMedida = produto.UnidadeMedida;

        Produto = produto;
        ProdutoView = produto;
        Produto.CalcularTotais = CalcularTotais;

        // Task.Run followed by Dispatcher.Invoke runs the focus decision on the UI thread after
        // this method returns, so the popup is already closed and the search text cleared. With
        // several units and none chosen yet, focus goes to the unit field and the flag is set, so
        // the next selection skips that branch. Otherwise focus goes to the unit price when
        // editing it is allowed, or the product is added at once and the flag cleared.
        Task.Run(() =>
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (UnidadesMedida.Count > 1 && _selectUnidadeMedida is false)
                {
                    _selectUnidadeMedida = true;
                    PdvFocusHelper.FocusUnidadeMedida();
                }
                else if (ConfiguracaoPdv?.AlterarValorUnitario ?? false)
                {
                    PdvFocusHelper.FocusValorUnitario();
                }
                else
                {
                    _selectUnidadeMedida = false;
                    AddProduto();
                }
            });
        });

        PdvFocusHelper.CloseProdutoPopUp();

        TextSearchProduto = null;
    }

    /// <summary>
    /// Only a confirmed removal touches the bus and the totals.
    /// </summary>
    private void RemoverItem(ItemVenda itemVenda)
    {
        if (itemVenda is null) return;

        var yesOrNo = DialogHelper.YesOrNo("Deseja remover este item?");
        if (yesOrNo)
        {
            PdvBus?.RemoveItem(itemVenda);
            CalcularTotais();
        }
    }

    private void VisualizarVenda()
    {
        DialogPdvHelper.VisualizarVendas();
    }

    /// <summary>
    /// Supply and withdrawal share one dialog keyed by TipoSangria, and each is gated by
    /// CheckCaixa.
    /// </summary>
    private void Suprimento()
    {
        if (CheckCaixa())
        {
            DialogPdvHelper.SangriaSuprimento(TipoSangria.Suprimento);
        }
    }

    private void Sangria()
    {
        if (CheckCaixa())
        {
            DialogPdvHelper.SangriaSuprimento(TipoSangria.Sangria);
        }
    }

    private void Recebimento()
    {
    }

    private void Pagamento()
    {
    }

    /// <summary>
    /// The dialog receives the current total discount and returns the new total. RatearValores gets
    /// both values, with the unchanged acrescimo passed along so it is kept. For example, with 5 of
    /// acrescimo and 10 of discount, typing 20 calls RatearValores with 5 and 20.
    /// </summary>
    private void Desconto()
    {
        decimal desconto = DialogPdvHelper.DescontoAcrescimo(AcrescimoDesconto.Desconto, ValorDesconto);

        Itens?.RatearValores(ValorAcrescimo, desconto);
        
        CalcularTotais();
    }

    /// <summary>
    /// Mirror of Desconto: the new acrescimo is spread together with the current discount.
    /// </summary>
    private void Acrescimo()
    {
        decimal acrescimo = DialogPdvHelper.DescontoAcrescimo(AcrescimoDesconto.Acrescimo, ValorAcrescimo);

        Itens?.RatearValores(acrescimo, ValorDesconto);
        CalcularTotais();
    }

    /// <summary>
    /// When the dialog returns a configuration, it is stored in the session and the station is
    /// saved. The bus is then rebuilt from the session so the new settings apply. Items, client and
    /// employee are read from the bus, so RaiseChanged makes the screen show the new instance.
    /// </summary>
    private async void Configuracao()
    {
        var configuracaoResult = DialogPdvHelper.ConfiguracaoPdv(ConfiguracaoPdv);
        if(configuracaoResult is not null)
        {

            SessionHelper.SetConfiguracaoPdv(configuracaoResult);
            await ApiHandler.PdvController().Save(Session.Pdv);

            PdvBus = PdvFactory.CreatePdv(Session);

            RaiseChanged();
        }
    }

    /// <summary>
    /// Adds each item picked in the dialog with its own unit and quantity. AddProduto resets
    /// Quantidade and Produto after every item, so each pass sets them again.
    /// </summary>
    private void ProdutosDialog()
    {
        var result = DialogPdvHelper.Produtos();
        if (result is null || result.Count == 0) return;

        foreach(var item in result)
        {
            UnidadeMedida = item.UnidadeMedida;
            Produto = item;
            Produto.CalcularTotais = CalcularTotais;
            Quantidade = item.Quantidade;
            AddProduto();
        }
    }

    private void Nfe()
    {
        DialogPdvHelper.Nfe();
    }

    /// <summary>
    /// Enabled only for fiscal stations, and false while there is no bus.
    /// </summary>
    private bool CanNfe()
    {
        return PdvBus?.IsPDVFiscal() ?? false;
    }

    private void Mesa()
    {
        MesaViewer = !MesaViewer;
    }

    /// <summary>
    /// The table view command is enabled only when the session's company has Mesa set.
    /// </summary>
    private bool CanMesa()
    {
       return Session.Empresa?.Mesa ?? false;
    }

    private void Arquivar()
    {
    }

    private void Gerencial()
    {
        // Switching to management mode is left to the receiver of ChangeMainModeMsg.
        WeakReferenceMessenger.Default.Send(new ChangeMainModeMsg(MainMode.Gerencial));
    }

    private void SelectCliente()
    {
        var result = DialogPdvHelper.Cliente();
        if (result is not null)
        {
            SetCliente(result);
        }
    }

    private void RemoveCliente()
    {
        // Removing the client assigns the session's default consumer instead of null, unlike
        // RemoveFuncionario, which clears the employee.
        SetCliente(Session.ConsumidorPadrao);
    }

    /// <summary>
    /// Single place where the client changes. The bus holds it, so Cliente is raised to refresh the
    /// binding, and focus returns to product entry.
    /// </summary>
    private void SetCliente(ClienteDTO? cliente)
    {
        PdvBus?.SetCliente(cliente);
        RaisePropertyChanged(nameof(Cliente));
        PdvFocusHelper.FocusProduto();
    }

    /// <summary>
    /// Focus returns to product entry even when the search is cancelled.
    /// </summary>
    private void SelectFuncionario()
    {
        var result = DialogHelper.Search<FuncionarioDTO>(Session);
        if (result is not null)
        {
            SetFuncionario(result);
        }
        PdvFocusHelper.FocusProduto();
    }

    private void RemoveFuncionario()
    {
        SetFuncionario(null);
    }

    private void SetFuncionario(FuncionarioDTO? funcionario)
    {
        PdvBus?.SetFuncionario(funcionario);
        RaisePropertyChanged(nameof(Funcionario));
    }

    /// <summary>
    /// The bus switches between NF-e and NFC-e. The label is read from the bus's current nature.
    /// </summary>
    public void SwapNfeNfce()
    {
        PdvBus?.SwapNfeNfce();
        RaisePropertyChanged(nameof(TextNfeNfce));
    }

    public void BuscarVenda()
    {
    }

    /// <summary>
    /// The shutdown itself is done by the QuitMsg receiver.
    /// </summary>
    private void Sair()
    {
        var yesOrNo = DialogHelper.YesOrNo("Deseja realmente sair?");
        if (yesOrNo)
        {
            WeakReferenceMessenger.Default.Send(new QuitMsg());
        }
    }
    #endregion

    /// <summary>
    /// Records whether the unit field was already offered for the current selection, so a product
    /// with several units stops at that field only once.
    /// </summary>
    private bool _selectUnidadeMedida = false;

    /// <summary>
    /// Adds the pending Produto with the current quantity and unit. With no open operation, it
    /// first opens one, preferring a sale when the configuration allows sales, else a quote. If
    /// State is still None afterwards, for example because CheckCaixa refused, nothing is added and
    /// Produto stays selected.
    /// </summary>
    private void AddProduto()
    {
        if (Produto is null) return;
        
        if(State == CurrentState.None && ConfiguracaoPdv?.Venda is true)
        {
            AbrirVenda();
        }
        else if (State == CurrentState.None && ConfiguracaoPdv?.Orcamento is true)
        {
            AbrirOrcamento();
        }

        if (State == CurrentState.None)
        {
            return;
        }

        PdvBus?.AddItem(Produto, Quantidade, UnidadeMedida);
        CalcularTotais();

        // Resetting the quantity and clearing Produto prepares for the next item.
        Quantidade = 1;

        Produto = null; 
        PdvFocusHelper.FocusProduto();
    }

    /// <summary>
    /// Returns true when a register is open or the station does not control one. With the register
    /// closed, the user is offered to open it only when the station controls a register. For
    /// example, with ControlaCaixa true and the offer declined, the result is false. With
    /// ControlaCaixa false, it is true with no register. With no station at all it is false, since
    /// null is not false.
    /// </summary>
    private bool CheckCaixa()
    {
        if (Session.Caixa is null)
        {
            var yesOrNo = Pdv?.ControlaCaixa is true && DialogHelper.YesOrNo("Caixa fechado. Deseja abrir o caixa?");
            if (yesOrNo)
            {
                AbrirFecharCaixa();
            }
        }

        return Session.Caixa is not null || Pdv?.ControlaCaixa is false;
    }

    /// <summary>
    /// QuantidadeItens counts only non-filler rows, or 0 without a bus. The value properties are
    /// computed on read, so raising them is enough.
    /// </summary>
    private void CalcularTotais()
    {
        QuantidadeItens = Itens?.Count(x => x.Filler is not true) ?? 0;

        RaisePropertyChanged(nameof(ValorTotal));
        RaisePropertyChanged(nameof(DescontoAcrescimo));
        RaisePropertyChanged(nameof(Itens));
    }

    #region Nova estacaco
    public RelayCommand SaveNewPdvCommand { get; set; }
    public RelayCommand SetPdvCommand { get; set; }
    public RelayCommand EmularPdvCommand { get; set; }

    /// <summary>
    /// Requires a description and a configuration. The form's configuration, series and
    /// ControlaCaixa are copied into a new station.
    /// </summary>
    private void SaveNewPdv()
    {
        if (string.IsNullOrWhiteSpace(DescricaoNew) || ConfiguracaoPdvNew is null) return;
         
        var pdv = new PdvDTO
        {
            ConfiguracaoPdv = ConfiguracaoPdvNew,
            SerieDocumentoFiscal = SerieDocumentoFiscalNew,
            Descricao = DescricaoNew,
            ControlaCaixa = ControlaCaixa
        };

        SavePdv(pdv);
    }

    /// <summary>
    /// Support path: binds the session to a station already in use, loads that station's register
    /// into the session and closes the selection modal.
    /// </summary>
    private async void EmularPdv()
    {
        if(NonAvailablePdv is not null)
        {
            SetSessaoPdv(NonAvailablePdv);

            var caixa = await ApiHandler.PdvController().GetCaixa(NonAvailablePdv.Id);
            if(caixa.ProccessResult(this))
            {
                SessionHelper.SetCaixa(caixa.Value);
            }

            ForcePdvSelection = false;
            
            RaiseChanged();
        }
    }

    /// <summary>
    /// Stamps the station with this device's identifier before saving it. On success, the returned
    /// station becomes the session's and the local settings file is written. The screen is
    /// refreshed either way.
    /// </summary>
    private async void SavePdv(PdvDTO? pdv)
    {
        if (pdv is null) return;

        pdv.Identifier = DeviceIdHelper.GetDeviceId();

        Result<PdvDTO> saveResult = await ApiHandler.PdvController().Save(pdv);
        if (saveResult.ProccessResult(this))
        {
            SetSessaoPdv(saveResult.Value);
            LocalFileHelper.SaveSettings(Session.Settings);
        }
         
        RaiseChanged();
        PdvFocusHelper.FocusProduto();
    }

    /// <summary>
    /// State is set to None first, which cancels any open operation on the current bus, before a
    /// bus for the new station replaces it.
    /// </summary>
    private void SetSessaoPdv(PdvDTO? pdv)
    {
        if (pdv is null) return;

        State = CurrentState.None;
        SessionHelper.SetPdv(pdv);
        PdvBus = PdvFactory.CreatePdv(Session);
        ForcePdvSelection = false;

        RaisePropertyChanged(nameof(Itens));
        RaisePropertyChanged(nameof(Pdv));
    }

    /// <summary>
    /// Choosing an existing free station goes through the same save path, so it is stamped with
    /// this device's identifier.
    /// </summary>
    private void SetPdv()
    {
        SavePdv(AvailablePdv);
    }
    #endregion

    #region Properties ShowListPdvs

    private ObservableCollection<PdvDTO>? availablePdvs;
    public ObservableCollection<PdvDTO>? AvailablePdvs
    {
        get => availablePdvs;
        set
        {
            availablePdvs = value;
            RaisePropertyChanged(nameof(AvailablePdvs));
        }
    }

    private PdvDTO? availablePdv;
    public PdvDTO? AvailablePdv
    {
        get => availablePdv;
        set 
        { 
            availablePdv = value; 
            RaisePropertyChanged(nameof(AvailablePdv));
        }
    }

    private ObservableCollection<PdvDTO>? nonAvailablePdvs;
    public ObservableCollection<PdvDTO>? NonAvailablePdvs
    {
        get => nonAvailablePdvs;
        set
        {
            nonAvailablePdvs = value;
            RaisePropertyChanged(nameof(NonAvailablePdvs));
        }
    }

    private PdvDTO? nonAvailablePdv;
    public PdvDTO? NonAvailablePdv
    {
        get => nonAvailablePdv;
        set
        {
            nonAvailablePdv = value;
            RaisePropertyChanged(nameof(NonAvailablePdv));
        }
    }

    #endregion

    #region Properties NewPdv

    private string? descricaoNew;
    public string? DescricaoNew
    {
        get => descricaoNew;
        set
        {
            descricaoNew = value;
            RaisePropertyChanged(nameof(DescricaoNew));
        }
    }

    /// <summary>
    /// Defaults to false, but every assignment to ForcePdvSelection sets it to true.
    /// </summary>
    private bool controlaCaixa = false;
    public bool ControlaCaixa
    {
        get => controlaCaixa;
        set 
        { 
            controlaCaixa = value;
            RaisePropertyChanged(nameof(ControlaCaixa));
        }
    }

    private bool showSerieDocumentoFiscal = false;
    public bool ShowSerieDocumentoFiscal
    {
        get => showSerieDocumentoFiscal;
        set
        {
            showSerieDocumentoFiscal = value;
            RaisePropertyChanged(nameof(ShowSerieDocumentoFiscal));
        }
    }

    private SerieDocumentoFiscalDTO? serieDocumentoFiscalNew;
    public SerieDocumentoFiscalDTO? SerieDocumentoFiscalNew
    {
        get => serieDocumentoFiscalNew;
        set
        {
            serieDocumentoFiscalNew = value;
            RaisePropertyChanged(nameof(SerieDocumentoFiscalNew));
        }
    }

    private ConfiguracaoPdvDTO? configuracaoPdvNew;
    public ConfiguracaoPdvDTO? ConfiguracaoPdvNew
    {
        get => configuracaoPdvNew;
        set
        {
            configuracaoPdvNew = value;

            // This setter only ever turns the series field on, never back off. The && operators
            // bind tighter than ||, so a service nature counts only when it is both fiscal and for
            // goods.
            if ((value?.NaturezaVenda?.OperacaoFiscal is true
                || value?.NaturezaOrcamento?.OperacaoFiscal is true
                || value?.NaturezaServicoVenda?.Fiscal is true && value.NaturezaServicoVenda.Mercadoria is true
                || value?.NaturezaServicoOrcamento?.Fiscal is true && value.NaturezaServicoOrcamento.Mercadoria is true))
            {
                ShowSerieDocumentoFiscal = true;
            }

            RaisePropertyChanged(nameof(ConfiguracaoPdvNew));
        }
    }

    #endregion

    #region Properties

    private Action actionMouseOver;
    public Action ActionMouseOver
    {
        get => actionMouseOver;
        set
        {
            actionMouseOver = value;
            RaisePropertyChanged(nameof(ActionMouseOver));
        }
    }

    /// <summary>
    /// Setting None cancels the current bus operation and clears the product preview. Any value
    /// raises every derived property through RaiseChanged.
    /// </summary>
    private CurrentState state;
    public CurrentState State
    {
        get => state;
        set
        {
            state = value;
            if (state == CurrentState.None)
            {
                PdvBus?.CancelarOperacao();
                ProdutoView = null;
            }

            RaiseChanged();

            RaisePropertyChanged(nameof(State));
        }
    }

    /// <summary>
    /// Pass-throughs to the session with no setters; RaiseChanged is what refreshes them.
    /// </summary>
    public CaixaDTO? Caixa => Session.Caixa;

    public PdvDTO? Pdv => Session.Pdv;

    public ConfiguracaoPdvDTO? ConfiguracaoPdv => Session.Pdv?.ConfiguracaoPdv;

    private bool mesaViewer;
    public bool MesaViewer
    {
        get => mesaViewer;
        set
        {
            mesaViewer = value;
            RaisePropertyChanged(nameof(MesaViewer));
        }
    }
    private int errorsNFe;
    public int ErrorsNFe
    {
        get => errorsNFe;
        set
        {
            errorsNFe = value;
            RaisePropertyChanged(nameof(ErrorsNFe));
        }
    }

    /// <summary>
    /// Read from the bus on each access and null before a bus exists; the totals below map that
    /// case to 0.
    /// </summary>
    public ObservableCollection<ItemVenda>? Itens => PdvBus?.GetItems();

    private string? textSearchProduto;
    /// <summary>
    /// While the product popup is open, every change reruns the search through SearchProdutos.
    /// </summary>
    public string? TextSearchProduto
    {
        get => textSearchProduto;
        set
        {
            textSearchProduto = value;
            RaisePropertyChanged(nameof(TextSearchProduto));

            if(PdvFocusHelper.ProdutoPopUpIsOpen())
            {
                SearchProdutos(null);
            }
        }
    }

    private ObservableCollection<ItemVenda>? produtos;
    public ObservableCollection<ItemVenda>? Produtos
    {
        get => produtos;
        set
        {
            produtos = value;
            RaisePropertyChanged(nameof(Produtos));
        }
    }

    private ItemVenda? produto;
    public ItemVenda? Produto
    {
        get => produto;
        set
        {
            produto = value;
            RaisePropertyChanged(nameof(Produto));
        }
    }

    /// <summary>
    /// ProdutoView keeps showing the last selected product after AddProduto clears Produto; only
    /// the None state clears it.
    /// </summary>
    private ItemVenda? produtoView;
    public ItemVenda? ProdutoView
    {
        get => produtoView;
        set
        {
            produtoView = value;
            RaisePropertyChanged(nameof(ProdutoView));
            RaisePropertyChanged(nameof(ImageProduto));
        }
    }

    /// <summary>
    /// Goods natures apply when the sale type is NFC-e or NF-e; any other type uses the service
    /// natures, and NaturezaOrcamento follows the same rule.
    /// </summary>
    public INatureza? NaturezaVenda => ConfiguracaoPdv?.TipoVenda is TipoVendaPdv.Nfce or TipoVendaPdv.Nfe ? ConfiguracaoPdv?.NaturezaVenda : ConfiguracaoPdv?.NaturezaServicoVenda;

    public INatureza? NaturezaOrcamento => ConfiguracaoPdv?.TipoVenda is TipoVendaPdv.Nfce or TipoVendaPdv.Nfe ? ConfiguracaoPdv?.NaturezaOrcamento : ConfiguracaoPdv?.NaturezaServicoOrcamento;

    /// <summary>
    /// Offered only during a sale, when the configuration allows switching and at least one
    /// alternate nature is set.
    /// </summary>
    public bool CanNfeNfce => State == CurrentState.Venda && ConfiguracaoPdv?.NfeNfce is true && (ConfiguracaoPdv?.NaturezaNfeNfce is not null || ConfiguracaoPdv?.NaturezaServicoNfeNfce is not null);

    public string? TextNfeNfce => PdvBus?.GetNatureza()?.DescricaoPdv;

    private decimal quantidade;
    public decimal Quantidade
    {
        get => quantidade;
        set
        {
            quantidade = value;
            RaisePropertyChanged(nameof(Quantidade));
        }
    }

    private ObservableCollection<UnidadeMedida>? unidadesMedida;
    public ObservableCollection<UnidadeMedida>? UnidadesMedida
    {
        get => unidadesMedida;
        set
        {
            unidadesMedida = value;
            RaisePropertyChanged(nameof(UnidadesMedida));
        }
    }

    private UnidadeMedida unidadeMedida;
    public UnidadeMedida UnidadeMedida
    {
        get => unidadeMedida;
        set
        {
            unidadeMedida = value;
            RaisePropertyChanged(nameof(UnidadeMedida));
        }
    }

    private int quantidadeItens;
    public int QuantidadeItens
    {
        get => quantidadeItens;
        set
        {
            quantidadeItens = value;
            RaisePropertyChanged(nameof(QuantidadeItens));
        }
    }

    public ClienteDTO? Cliente => PdvBus?.GetCliente();

    public FuncionarioDTO? Funcionario => PdvBus?.GetFuncionario();

    public decimal ValorAcrescimo => Itens is null ? 0 : Itens.Sum(x => x.Acrescimo);

    public decimal ValorDesconto => Itens is null ? 0 : Itens.Sum(x => x.Desconto);

    /// <summary>
    /// Net adjustment, acrescimo minus discount; for example, 5 and 12 give -7.
    /// </summary>
    public decimal DescontoAcrescimo => ValorAcrescimo - ValorDesconto;

    public decimal ValorTotal => Itens is null ? 0 : Itens.Sum(x => x.ValorTotal);

    /// <summary>
    /// Prefers the item's own image. Failing that, it builds an image URL from the product's GTIN
    /// code, else returns null.
    /// </summary>
    public string? ImageProduto => ProdutoView?.Image ?? (string.IsNullOrWhiteSpace(ProdutoView?.Produto?.CodigoGTIN) ? null : "http://www.eanpictures.com.br:9000/api/gtin/" + ProdutoView.Produto.CodigoGTIN);

    public string? UserImage => Session.Usuario?.ImagemProfile;

    public string? UserName => Session.Usuario?.Nome;

    public string? EmpresaImage => Session.Empresa?.ImagemBanner;

    private List<string>? printers;
    public List<string>? Printers
    {
        get => printers;
        set
        {
            printers = value;
            RaisePropertyChanged(nameof(Printers));
        }
    }

    /// <summary>
    /// Stored in the session settings, which SavePdv writes to the local file. Writes are ignored
    /// when there are no settings.
    /// </summary>
    public string? Printer
    {
        get => Session.Settings?.Printer;
        set
        {
            if(Session.Settings is null) return;

            Session.Settings.Printer = value;
            RaisePropertyChanged(nameof(Printer));
        }
    }

    private bool forcePdvSelection;
    /// <summary>
    /// Besides showing the selection form, every assignment, false included, also sets Modal to the
    /// same value and resets the new-station ControlaCaixa to true.
    /// </summary>
    public bool ForcePdvSelection
    {
        get => forcePdvSelection;
        set
        {
            forcePdvSelection = value;
            Modal = value;
            ControlaCaixa = true;
            RaisePropertyChanged(nameof(ForcePdvSelection));
        }
    }
    #region Enum
    /// <summary>
    /// Actions that can be hovered. Inside this class, this name shadows System.Action.
    /// </summary>
    public enum Action
    {
        None,

        AbrirVenda,
        AbrirOrcamento,
        VisualizarVenda,
        Suprimento,
        Sangria,
        Recebimento,
        Pagamento,
        Caixa,
        FinalizarOperacao,
        CancelarOperacao,
        Desconto,
        Acrescimo,
        SalvarComo,
        BuscarVenda
    }

    /// <summary>
    /// No open operation, an open sale, or an open quote.
    /// </summary>
    public enum CurrentState
    { 
        None,
        Venda,
        Orcamento
    }
    #endregion
    #endregion
}
