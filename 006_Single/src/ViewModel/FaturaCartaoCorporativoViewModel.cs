/*
 * Runs a corporate-card statement screen. Loading picks the first active card, and the rest
 * cascades through property setters and Checked handlers: the card setter loads that card's
 * statements for Year, checking a statement row makes it SelectedFatura and loads its entries, and
 * checking a card item fills Lancamentos. _lancamentos holds the selected statement's server
 * entries and is shared by loading, file and CSV import, title suggestions and payment. Modal plus
 * one mode flag (adding, linking, paying) drive which dialog is open; closing Modal resets every
 * mode flag. Entries are linked to titles, and a paid statement gets its own title, settlement and
 * financial entries.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.ModelView;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace Single.ViewModel;
[ModuleAttribute(Modules.Financeiro, SubModules.FaturaCartao)]
public class FaturaCartaoCorporativoViewModel : ViewModelBase
{
    /// <summary>
    /// Statement read by ImportarArquivo and returned by the import dialog; LoadArquivo applies it
    /// and sets it back to null when it finishes without an exception.
    /// </summary>
    private Model.FaturaCartaoCorporativo? _fatura;

    public FaturaCartaoCorporativoViewModel(Services.ISessionService session) : base(session)
    {
        _controller = ApiHandler.CartaoCorporativoController();
        // Defaults to the current year; CanNextYear reads Year, so it must be set before the year
        // commands are notified below.
        Year = DateTime.Today.Year;

        AddFaturaCommand = new RelayCommand(AddFatura);
        PreviousYearCommand = new RelayCommand(PreviousYear, CanPreviousYear);
        NextYearCommand = new RelayCommand(NextYear, CanNextYear);
        CurrentYearCommand = new RelayCommand(CurrentYear);
        SaveFaturaCommand = new AsyncRelayCommand<FaturaCartaoCorporativoView>(SaveFatura);
        RemoveFaturaCommand = new RelayCommand<FaturaCartaoCorporativoView>(RemoveFatura);
        RemoveLancamentoCommand = new RelayCommand<ItemFaturaCartaoCorporativoDTO>(RemoveLancamento!);
        RemoveEncargoCommand = new RelayCommand<ItemFaturaCartaoCorporativoDTO>(RemoveEncargo!);
        ImportarArquivoCommand = new RelayCommand(ImportarArquivo);
        AddTituloCommand = new RelayCommand(AddTitulo);
        AddEncargoCommand = new RelayCommand(AddEncargo);
        VincularTituloCommand = new RelayCommand<ItemFaturaCartaoCorporativoDTO>(VincularTitulo!);
        VisualizarTituloCommand = new RelayCommand<ItemTituloDTO>(VisualizarTitulo!);
        SelecionarTituloCommand = new RelayCommand<ItemTituloDTO>(SelecionarTitulo!);
        SelecionarTituloFaturaCommand = new RelayCommand<ItemTituloDTO>(SelecionarTituloFatura!);
        SaveLancamentoCommand = new AsyncRelayCommand<ItemFaturaCartaoCorporativoDTO>(SaveLancamento!);
        RemoveItemTituloCommand = new RelayCommand<ItemFaturaCartaoCorporativoDTO>(RemoveItemTitulo!);
        SaveTituloCommand = new RelayCommand(SaveTitulo);
        PagarFaturaCommand = new RelayCommand(PagarFatura);
        SavePagamentoFaturaCommand = new RelayCommand(SavePagamentoFatura);
        VincularTituloFaturaCommand = new RelayCommand(VincularTituloFatura);
        ExportCommand = new RelayCommand<FaturaCartaoCorporativoDTO>(Export);
        ImportarCsvCommand = new RelayCommand(ImportarCsv);
        OpenTituloSugestaoCommand = new RelayCommand<ItemTituloDTO>(OpenTituloSugestao);
        
        // Re-evaluates the year buttons once Year has its initial value.
        PreviousYearCommand.NotifyCanExecuteChanged();
        NextYearCommand.NotifyCanExecuteChanged();

        Lancamentos = [];
        // The same counts, 17 for Lancamentos and 2 for Encargos, are passed to FillItems every
        // time these collections are rebuilt further down.
        Lancamentos.FillItems(17);
        Encargos = [];
        Encargos.FillItems(2);
    }

    #region Commands
    public RelayCommand AddFaturaCommand { get; set; }
    public AsyncRelayCommand<FaturaCartaoCorporativoView> SaveFaturaCommand { get; set; }
    public RelayCommand<FaturaCartaoCorporativoView> RemoveFaturaCommand { get; set; }
    public RelayCommand<ItemFaturaCartaoCorporativoDTO> RemoveLancamentoCommand { get; set; }
    public RelayCommand<ItemFaturaCartaoCorporativoDTO> RemoveEncargoCommand { get; set; }
    public RelayCommand<ItemFaturaCartaoCorporativoDTO> RemoveItemTituloCommand { get; set; }
    public RelayCommand ImportarArquivoCommand { get; set; }
    public RelayCommand AddTituloCommand { get; set; }
    public AsyncRelayCommand<ItemFaturaCartaoCorporativoDTO> SaveLancamentoCommand { get; set; }
    public RelayCommand PagarFaturaCommand { get; set; }
    public RelayCommand<ItemFaturaCartaoCorporativoDTO> VincularTituloCommand { get; set; }
    public RelayCommand<ItemTituloDTO> VisualizarTituloCommand { get; set; }
    public RelayCommand<ItemTituloDTO> SelecionarTituloCommand { get; set; }
    public RelayCommand SaveTituloCommand { get; set; }
    public RelayCommand SavePagamentoFaturaCommand { get; set; }
    public RelayCommand AddEncargoCommand { get; set; }
    public RelayCommand PreviousYearCommand { get; set; }
    public RelayCommand NextYearCommand { get; set; }
    public RelayCommand CurrentYearCommand { get; set; }
    public RelayCommand VincularTituloFaturaCommand { get; set; }
    public RelayCommand<ItemTituloDTO> SelecionarTituloFaturaCommand { get; set; }
    public RelayCommand<ItemTituloDTO> OpenTituloSugestaoCommand { get; set; }
    public RelayCommand<FaturaCartaoCorporativoDTO> ExportCommand { get; set; }
    public RelayCommand ImportarCsvCommand { get; set; }
    #endregion

    #region Propriedades
    public ObservableCollection<CartaoCorporativoDTO> Cartoes
    {
        get
        {
            return cartoes;
        }
        set
        {
            cartoes = value;
            RaisePropertyChanged("Cartoes");
        }
    }

    public int Year
    {
        get => year;
        set
        {
            year = value;
            RaisePropertyChanged("Year");
        }
    }

    /// <summary>
    /// Assigning a card starts LoadFaturas without awaiting it, so the setter returns before the
    /// statements arrive.
    /// </summary>
    public CartaoCorporativoDTO SelectedCartao
    {
        get => selectedCartao!;
        set
        {
            selectedCartao = value;
            RaisePropertyChanged("SelectedCartao");
            LoadFaturas();
        }
    }

    public ObservableCollection<FaturaCartaoCorporativoView> Faturas
    {
        get => faturas!;
        set
        {
            faturas = value;
            RaisePropertyChanged("Faturas");
        }
    }

    /// <summary>
    /// LoadLancamentos runs before the change notification; it is async void, so bindings see the
    /// new statement while its entries may still be loading.
    /// </summary>
    public FaturaCartaoCorporativoView SelectedFatura
    {
        get => selectedFatura!;
        set
        {
            selectedFatura = value;
            LoadLancamentos();
            RaisePropertyChanged("SelectedFatura");

        }
    }


    public bool Adding
    {
        get => adding;
        set
        {
            adding = value;
            RaisePropertyChanged("Adding");
        }
    }

    public ObservableCollection<ItemCartaoCorporativoView> Itens
    {
        get => itens!;
        set
        {
            itens = value;
            RaisePropertyChanged("Itens");
        }
    }

    /// <summary>
    /// A null value keeps the previous Lancamentos; otherwise the grid is rebuilt from a copy of
    /// the item's own list, so adding to Lancamentos later does not touch the item's list.
    /// </summary>
    public ItemCartaoCorporativoView? SelectedItemCartao
    {
        get => selectedItemCartao;
        set
        {
            selectedItemCartao = value;
            RaisePropertyChanged("SelectedItemCartao");
            if (value != null)
            {
                Lancamentos = new ObservableCollection<ItemFaturaCartaoCorporativoDTO>(value.Lancamentos ?? []);
                Lancamentos.FillItems(17);
            }
        }
    }

    public ObservableCollection<ItemFaturaCartaoCorporativoDTO> Lancamentos
    {
        get => lancamentos!;
        set
        {
            lancamentos = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<ItemFaturaCartaoCorporativoDTO> Encargos
    {
        get => encargos!;
        set
        {
            encargos = value;
            RaisePropertyChanged();
        }
    }

    public decimal TotalFatura
    {
        get => totalFatura;
        set
        {
            totalFatura = value;
            RaisePropertyChanged();
        }
    }

    public decimal TotalEncargos
    {
        get => totalEncargos;
        set
        {
            totalEncargos = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// True only when a statement is selected, it has no title or only a cancelled one, at least
    /// one entry exists across all card items, and every one of those entries is already saved
    /// (IsNew false). Example: three entries with one still new gives false.
    /// </summary>
    public bool CanPagarFatura
    {
        get
        {
            if(SelectedFatura != null)
            {
                if (SelectedFatura.Fatura?.Titulo == null || SelectedFatura.Fatura.Titulo.Cancelado)
                {
                    if (Itens.SelectMany(x => x.Lancamentos).Count() > 0)
                    {
                        var lancamentos = Itens?.SelectMany<ItemCartaoCorporativoView, ItemFaturaCartaoCorporativoDTO>(x => x.Lancamentos ?? []);
                        return lancamentos?.All(x => !x.IsNew) ?? false;
                    } 
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Entries can be added only while the statement has no title or its title is cancelled, the
    /// same title condition CanPagarFatura uses.
    /// </summary>
    public bool CanAddLancamento
    {
        get => SelectedFatura != null && (SelectedFatura.Fatura.Titulo == null || SelectedFatura.Fatura.Titulo.Cancelado);
    }

    /// <summary>
    /// Closing the dialog clears every mode flag and the entry being linked, so the next dialog
    /// opens without leftovers from the previous one.
    /// </summary>
    public bool Modal
    {
        get => modal;
        set
        {
            modal = value;
            if (!value)
            {
                AddingLancamento = false;
                PagandoFatura = false;
                LancamentoVinculando = null;
                Vinculando = false;
                AddingEncargo = false;
                VinculandoTituloFatura = false;
            }
            RaisePropertyChanged("Modal");
        }
    }

    public bool AddingLancamento
    {
        get => addingLancamento;
        set
        {
            addingLancamento = value;
            RaisePropertyChanged("AddingLancamento");
        }
    }

    public bool VinculandoTituloFatura
    {
        get => vinculandoTituloFatura;
        set
        {
            vinculandoTituloFatura = value;
            RaisePropertyChanged("VinculandoTituloFatura");
        }
    }

    public bool AddingEncargo
    {
        get => addingEncargo;
        set
        {
            addingEncargo = value;
            RaisePropertyChanged("AddingEncargo");
        }
    }

    public bool PagandoFatura
    {
        get => pagandoFatura;
        set
        {
            pagandoFatura = value;
            RaisePropertyChanged("PagandoFatura");
        }
    }

    public bool Vinculando
    {
        get => vinculando;
        set
        {
            vinculando = value;
            RaisePropertyChanged("Vinculando");
        }
    }

    public ItemFaturaCartaoCorporativoDTO? LancamentoVinculando
    {
        get => lancamentoVinculando;
        set
        {
            lancamentoVinculando = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<ItemTituloDTO> SugestoesLancamento
    {
        get => sugestoesLancamento!;
        set
        {
            sugestoesLancamento = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<ItemTituloDTO> SugestoesFatura
    {
        get => sugestoesFatura!;
        set
        {
            sugestoesFatura = value;
            RaisePropertyChanged();
        }
    }

    public decimal ValorFatura
    {
        get => valorFatura;
        set
        {
            valorFatura = value;
            RaisePropertyChanged();
        }
    }

    public decimal ValorPagoFatura
    {
        get => valorPagoFatura;
        set
        {
            valorPagoFatura = value;
            RaisePropertyChanged();
        }
    }

    public decimal APagarFatura
    {
        get => aPagarFatura;
        set
        {
            aPagarFatura = value;
            RaisePropertyChanged();
        }
    }

    public DateTime? DataPagamento
    {
        get => dataPagamento;
        set
        {
            dataPagamento = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<ItemFaturaCartaoCorporativoDTO> ItensFatura
    {
        get => itensFatura!;
        set
        {
            itensFatura = value;
            RaisePropertyChanged();
        }
    }

    public bool FaturaPaga
    {
        get => faturaPaga;
        set
        {
            faturaPaga = value;
            RaisePropertyChanged();
        }
    }

    #region ConciliacaoCartaoCorporativo
    public DateTime? DataEmissao
    {
        get => dataEmissao;
        set
        {
            dataEmissao = value;
            RaisePropertyChanged();
        }
    }

    public FormaPagamentoDTO? FormaPagamento
    {
        get => formaPagamento;
        set
        {
            formaPagamento = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// ComBem follows the chosen nature, and the entity kind picks which DTO type the person picker
    /// searches; a null nature or an unmapped kind leaves the type as it was or null respectively.
    /// </summary>
    public NaturezaTituloDTO? NaturezaTitulo
    {
        get => naturezaTitulo;
        set
        {
            naturezaTitulo = value;
            RaisePropertyChanged();
            ComBem = value?.ComBem ?? false;
            if (value != null)
            {
                TypeEmitenteDestinatario = value.Entidade switch
                {
                    TipoEntidade.Cliente => typeof(ClienteDTO),
                    TipoEntidade.Empresa => typeof(EmpresaDTO),
                    TipoEntidade.Fornecedor => typeof(FornecedorDTO),
                    TipoEntidade.Funcionario => typeof(FuncionarioDTO),
                    TipoEntidade.Socio => typeof(SocioDTO),
                    _ => null
                };

            }
        }
    }

    /// <summary>
    /// Each read builds a fresh filter: page 1, 50 per page, active natures of TipoTitulo.Receber;
    /// assigned values are not stored, the setter only raises the notification.
    /// </summary>
    public SearchNaturezaTituloInfo SearchNaturezaTituloInfo
    {
        get => new()
        {
            Page = 1,
            Take = 50,
            Status = SearchEntityStatus.Ativo,
            TipoTitulo = TipoTitulo.Receber
        };
        set
        {
            RaisePropertyChanged();
        }
    }

    public BemDTO? Bem
    {
        get => bem;
        set
        {
            bem = value;
            RaisePropertyChanged();
        }
    }

    public bool ComBem
    {
        get => comBem;
        set
        {
            comBem = value;
            RaisePropertyChanged();
        }
    }

    public decimal ValorParcela
    {
        get => valor;
        set
        {
            valor = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// When the picked person carries a non-empty PessoaId, that value overwrites Id, so the title
    /// built in SaveTitulo refers to the person by PessoaId.
    /// </summary>
    public PessoaDTO? EmitenteDestinatario
    {
        get => emitenteDestinatario;
        set
        {
            emitenteDestinatario = value;
            if (emitenteDestinatario != null && emitenteDestinatario.PessoaId != Guid.Empty)
                emitenteDestinatario.Id = emitenteDestinatario.PessoaId;
            RaisePropertyChanged();
        }
    }

    public Type? TypeEmitenteDestinatario
    {
        get => typeEmitenteDestinatario;
        set
        {
            typeEmitenteDestinatario = value;
            RaisePropertyChanged();
        }
    }
    #endregion
    #endregion

    #region Carregamento
    /// <summary>
    /// Loads active cards and selects the first, which through the SelectedCartao setter triggers
    /// the whole statement and entry cascade.
    /// </summary>
    protected override async void Loaded()
    {
        var res = await _controller.Search<SearchCartaoCorporativoInfo>(new() { Take = 0, Page = 0, Status = SearchEntityStatus.Ativo });
        var items = res.Value!.Items;

        Cartoes = new ObservableCollection<CartaoCorporativoDTO>(items);
        if (Cartoes.Count > 0)
            SelectedCartao = Cartoes![0];
    }

    private async void PreviousYear()
    {
        await GoToYear(Year - 1);
    }

    private bool CanPreviousYear()
    {
        return true;
    }
    private async void NextYear()
    {
        await GoToYear(Year + 1);
    }

    /// <summary>
    /// Forward navigation is limited: any past year may move on, the current year only during
    /// December, later years never. Example: with Year one below the current year it returns true;
    /// equal to it in March returns false.
    /// </summary>
    private bool CanNextYear()
    {
        if (Year < DateTime.Today.Year)
            return true;
        else if (Year == DateTime.Today.Year)
            return DateTime.Today.Month == 12;

        return false;
    }

    private async void CurrentYear()
    {
        if (Year != DateTime.Today.Year)
        {
            await GoToYear(DateTime.Today.Year);
        }
    }

    /// <summary>
    /// After reloading the statements the can-execute state of both year commands is refreshed,
    /// because CanNextYear depends on the new Year.
    /// </summary>
    private async Task GoToYear(int year)
    {
        Year = year;
        await LoadFaturas();
        NextYearCommand?.NotifyCanExecuteChanged();
        PreviousYearCommand?.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Itens is cleared first so a card change never shows the previous card's items, even when no
    /// card is selected.
    /// </summary>
    private async Task LoadFaturas()
    {
        Itens = [];
        if (SelectedCartao == null)
            return;

        var res = await _controller.GetFaturas(new()
        {
            Ano = Year,
            IdCartao = SelectedCartao.Id
        });
        var faturas = res.Value!;

        Faturas = [];
        // Newest due date first, so index 0 is the latest statement; each row is subscribed to
        // CheckFatura before being checked, and that handler is what sets SelectedFatura.
        foreach (var item in faturas.OrderByDescending(x => x.VencimentoFatura))
        {
            var fatura = new FaturaCartaoCorporativoView(Faturas)
            {
                Fatura = item,
            };
            fatura.Checked += CheckFatura;

            Faturas.Add(fatura);
        }
        if (Faturas.Count > 0)
            Faturas[0].IsChecked = true;
    }

    /// <summary>
    /// Needs both a card and a statement. While a file import is running the fetch is skipped,
    /// because LoadArquivo fills _lancamentos itself; otherwise entries with no card item become
    /// Encargos.
    /// </summary>
    private async void LoadLancamentos()
    {
        if (SelectedCartao != null && SelectedFatura != null)
        {
            if (!_loadingArquivo)
            {
                var res = await _controller.GetLancamentos(SelectedFatura!.Fatura!.Id);
                _lancamentos = res.Value;
                Encargos = new ObservableCollection<ItemFaturaCartaoCorporativoDTO>(_lancamentos?.Where(x => x.ItemCartao == null) ?? []);
                Encargos.FillItems(2);
            }

            Itens = new ObservableCollection<ItemCartaoCorporativoView>();
            // Only active card items that have no Validade or whose Validade is after the
            // statement's due date get a row. Example: an item valid until the day before the due
            // date is left out.
            var itens = SelectedCartao?.Itens?.Where(x => !x.Cancelado && (x.Validade == null || x.Validade > SelectedFatura.DataVencimento));
            foreach (var item in itens ?? [])
            {
                var itemCartaoView = new ItemCartaoCorporativoView(Itens)
                {
                    ItemCartao = item
                };
                itemCartaoView.Checked += CheckItemCartao;
                // Each item row gets its own list of server entries, filtered by item Id and
                // ordered by Data.
                itemCartaoView.Lancamentos = _lancamentos?.Where(x => x.ItemCartao?.Id == itemCartaoView.ItemCartao.Id).OrderBy(x => x.Data).ToList() ?? [];
                Itens.Add(itemCartaoView);
            }
            CollectionViewSource.GetDefaultView(Itens).Refresh();
            RaisePropertiesChanged();

            // Checking the first row fires CheckItemCartao, which sets SelectedItemCartao and so
            // fills Lancamentos.
            if (Itens.Count > 0)
                Itens[0].IsChecked = true;
        }
    }

    private bool _loadingArquivo;
    /// <summary>
    /// Applies an imported statement: moves to its year, finds or creates the statement with the
    /// same due date, merges the imported entries per card item matched by Final, then rebuilds the
    /// grids and stores the imported total in AConciliar.
    /// </summary>
    private async void LoadArquivo()
    {
        // Set for the whole run so selection changes triggered by GoToYear or IsChecked do not
        // refetch _lancamentos in LoadLancamentos.
        _loadingArquivo = true;
        try
        {
            if (_fatura != null)
            {
                // Verificando o ano
                if (_fatura.Data!.Value.Year != Year)
                {
                    await GoToYear(_fatura.Data.Value.Year);
                }

                Lancamentos = [];
                Encargos = [];

                // Statements are matched by calendar day of the due date only, ignoring time of
                // day.
                var fatura = Faturas.FirstOrDefault(x => x.DataVencimento.Date == _fatura.Data.Value.Date);
                if (fatura == null)
                {
                    fatura = new FaturaCartaoCorporativoView(Faturas)
                    {
                        DataVencimento = _fatura.Data!.Value,
                    };
                    Faturas.Add(fatura);
                    // A statement that does not exist yet is persisted first; SaveFatura also
                    // subscribes and checks it, and a new statement starts with no entries.
                    await SaveFatura(fatura);
                    _lancamentos = [];
                }
                else
                {
                    var resLancamentos = await _controller.GetLancamentos(fatura.Fatura!.Id);
                    _lancamentos = resLancamentos.Value;
                    fatura.IsChecked = true;
                }

                // Only imported cards whose Final matches a displayed card item are processed;
                // others are ignored.
                var cartoes = _fatura.Cartoes.Where(x => Itens.Any(y => y.ItemCartao.Final == x.Final)).ToList();
                foreach (var cartao in cartoes)
                {
                    var itemCartao = Itens.FirstOrDefault(x => x.ItemCartao.Final == cartao.Final);
                    // ToList makes a new list, so suggestions appended below go into the item's
                    // list and not into _lancamentos.
                    itemCartao!.Lancamentos = _lancamentos?.Where(x => x.ItemCartao?.Id == itemCartao.ItemCartao.Id).ToList() ?? [];

                    var sugestoes = new List<LancamentoCartaoCorporativoInfo>();
                    foreach (var lancamento in cartao.Lancamentos.OrderBy(x => x.Valor))
                    {
                        // An imported entry matches an existing one when the value and the
                        // calendar day are equal; the match only gets the imported description.
                        // Example: an imported 50.00 on day D with a saved 50.00 on D updates that
                        // description, while a 30.00 with no match becomes a suggestion.
                        var l = itemCartao.Lancamentos.FirstOrDefault(x => x.Valor == lancamento.Valor && x.Data!.Value.Date == lancamento.Data!.Value.Date);
                        if (l != null)
                        {
                            l.Descricao = lancamento.Descricao;
                        }
                        else
                        {
                            sugestoes.Add(new LancamentoCartaoCorporativoInfo
                            {
                                Valor = lancamento.Valor,
                                Data = lancamento.Data,
                                Vencimento = _fatura.Data!.Value,
                                ItemCartaoId = itemCartao.ItemCartao.Id,
                                Descricao = lancamento.Descricao
                            });
                        }
                    }

                    // Unmatched entries are sent in one batch per card item and the returned
                    // entries are appended to that item's list.
                    var itensSugestao = await _controller.GetSugestaoLancamentos(sugestoes);
                    foreach (var item in itensSugestao.Value!)
                    {
                        itemCartao.Lancamentos.Add(item);
                    }
                }

                // Card-less charges are added to _lancamentos only when no card-less entry with
                // the same description and value already exists, so importing the same file twice
                // does not duplicate them.
                foreach (var encargo in _fatura.Encargos ?? new())
                {
                    if (!_lancamentos!.Any(x => x.ItemCartao == null && x.Descricao == encargo.Descricao && x.Valor == encargo.Valor))
                        _lancamentos!.Add(new()
                        {
                            Data = encargo.Data,
                            Descricao = encargo.Descricao,
                            Valor = encargo.Valor,
                        });
                }

                // SelectedItemCartao must be set by this point; the grids are rebuilt from the
                // merged lists with the same fill counts as elsewhere.
                Lancamentos = new(SelectedItemCartao!.Lancamentos);
                Lancamentos.FillItems(17);
                Encargos = new(_lancamentos!.Where(x => x.ItemCartao == null));
                Encargos.FillItems(2);
                CollectionViewSource.GetDefaultView(Itens).Refresh();
                RaisePropertiesChanged();
                SelectedFatura.AConciliar = _fatura.Total;
                // Cleared so the same imported statement is not applied again.
                _fatura = null;
            }
        }
        catch (Exception ex)
        {
        }

        _loadingArquivo = false;
    }
    #endregion

    #region Métodos
    /// <summary>
    /// Selecting a statement reloads its items; if no item row was selected before, the first one
    /// is checked.
    /// </summary>
    private async void CheckFatura(FaturaCartaoCorporativoView fatura)
    {
        SelectedFatura = fatura;

        if (SelectedItemCartao == null && Itens.Count > 0)
            Itens[0].IsChecked = true;
    }

    private void CheckItemCartao(ItemCartaoCorporativoView itemCartao)
    {
        SelectedItemCartao = itemCartao;
    }

    /// <summary>
    /// Recomputes both totals, marks the statement paid when its title's installments have nothing
    /// left to pay (sum of APagar is zero), refreshes the entry grid and re-notifies the two
    /// computed flags, which have no setters of their own.
    /// </summary>
    private void RaisePropertiesChanged()
    {
        TotalFatura = SelectedFatura!.CalcularValorTotal();
        TotalEncargos = SelectedFatura!.CalcularTotalEncargos();
        if (SelectedFatura != null && SelectedFatura.Fatura != null && SelectedFatura.Fatura.Titulo != null)
        {
            if (SelectedFatura.Fatura.Titulo.ItemTitulos.Sum(x => x.APagar) == 0)
            {
                FaturaPaga = true;
            }
            else
            {
                FaturaPaga = false;
            }
        }
        else
        {
            FaturaPaga = false;
        }

        CollectionViewSource.GetDefaultView(Lancamentos).Refresh();

        RaisePropertyChanged("CanPagarFatura");
        RaisePropertyChanged("CanAddLancamento");
    }

    /// <summary>
    /// The new row is marked Creating and gets its month options from the due dates already listed
    /// and the card's due day; Adding stays true until SaveFatura ends.
    /// </summary>
    private void AddFatura()
    {
        Adding = true;
        var fatura = new FaturaCartaoCorporativoView(Faturas!)
        {
            IsChecked = true,
            Creating = true
        };
        fatura.GerarMeses(Faturas!.Select(x => x.Fatura.VencimentoFatura).ToList()!, SelectedCartao.DiaVencimento);

        Faturas?.Add(fatura);
    }

    /// <summary>
    /// Persists a statement for the selected card and the row's due date. When the server returns
    /// it, the row takes the DTO and is subscribed and checked; when it returns null, the row is
    /// removed.
    /// </summary>
    private async Task SaveFatura(FaturaCartaoCorporativoView fatura)
    {
        var faturaParam = new FaturaCartaoCorporativoDTO()
        {
            Cartao = SelectedCartao,
            VencimentoFatura = fatura.DataVencimento
        };

        var res = await _controller.SaveFatura(faturaParam);

        var newFatura = res.Value!;
        if (newFatura != null)
        {
            fatura.Fatura = res.Value!;
            fatura.Creating = false;
            fatura.Checked += CheckFatura;
            fatura.IsChecked = true;
        }
        else
        {
            RemoveFatura(fatura);
            Adding = false;
            return;
        }

        // A statement due in another year switches the screen to that year, which reloads the list
        // from the server.
        if (newFatura.VencimentoFatura!.Value.Year != Year)
        {
            await GoToYear(newFatura.VencimentoFatura!.Value.Year);
        }
        else
        {
            var faturas = Faturas!.OrderByDescending(x => x.DataVencimento);
        }

        Adding = false;
    }

    /// <summary>
    /// Only a persisted statement asks for confirmation and is deleted on the server; an unsaved
    /// row is just dropped from the list. The first remaining statement is then selected, or none.
    /// </summary>
    private async void RemoveFatura(FaturaCartaoCorporativoView fatura)
    {
        if (fatura.Fatura != null && !fatura.Fatura.IsNew)
        {
            if (!DialogHelper.YesOrNo("Deseja realmente remover essa fatura?"))
                return;

            await ApiHandler.CartaoCorporativoController().DeleteFatura(fatura.Fatura.Id);
        }
        Faturas.Remove(fatura);

        if (Faturas.Count > 0)
        {
            Faturas[0].IsChecked = true;
            SelectedFatura = Faturas[0];
        }
        else
        {
            SelectedFatura = null;
        }

    }

    /// <summary>
    /// Removes the entry only on screen, from both the grid and the selected card item's list; no
    /// server call is made, and totals are recomputed.
    /// </summary>
    private void RemoveLancamento(ItemFaturaCartaoCorporativoDTO lancamento)
    {
        Lancamentos.Remove(lancamento);
        Lancamentos.FillItems(17);
        SelectedItemCartao?.Lancamentos?.Remove(lancamento);
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Removes a charge from the Encargos grid only; _lancamentos still holds it.
    /// </summary>
    private void RemoveEncargo(ItemFaturaCartaoCorporativoDTO encargo)
    {
        Encargos!.Remove(encargo!);
        Encargos.FillItems(2);
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Without an active title the link dialog opens; when the statement already has one, that
    /// title's record dialog opens.
    /// </summary>
    private void VincularTituloFatura()
    {
        if (SelectedFatura.Fatura.Titulo == null || SelectedFatura.Fatura.Titulo.Cancelado)
        {
            VincularTituloFatura(SelectedFatura);
        }
        else
        {
            DialogHelper.CadastroDialog<TituloDTO>(SelectedFatura.Fatura.Titulo);
        }
    }

    /// <summary>
    /// Suggestions are looked up with the statement's total and due date.
    /// </summary>
    private async void VincularTituloFatura(FaturaCartaoCorporativoView fatura)
    {
        Modal = true;
        VinculandoTituloFatura = true;
        await GetSugestoesTituloFatura(new SugestaoLancamentoCartaoCorporativoInfo()
        {
            Valor = fatura.ValorTotal,
            Vencimento = fatura.DataVencimento
        });
    }
    #endregion

    #region Métodos - CRUD
    /// <summary>
    /// Does nothing without an entry and a persisted selected statement. On success the server Id
    /// is copied onto the same object shown in the grids and the entry is added to the statement's
    /// Itens.
    /// </summary>
    private async Task SaveLancamento(ItemFaturaCartaoCorporativoDTO lancamento)
    {
        if (lancamento == null || SelectedFatura == null || SelectedFatura.Fatura == null)
            return;

        lancamento.IdFatura = SelectedFatura.Fatura.Id;
        var res = await _controller.SaveLancamento(lancamento);

        if (this.ProccessResult<ItemFaturaCartaoCorporativoDTO>(res, ""))
        {
            var newLancamento = res.Value;
            if (newLancamento != null)
            {
                lancamento.Id = newLancamento.Id;
                SelectedFatura.Fatura.Itens ??= [];
                SelectedFatura.Fatura.Itens.Add(lancamento);

                RaisePropertiesChanged();
            }
            CollectionViewSource.GetDefaultView(Itens).Refresh();
            CollectionViewSource.GetDefaultView(Lancamentos).Refresh();
            CollectionViewSource.GetDefaultView(Encargos).Refresh();
        }
    }

    /// <summary>
    /// Deletes the entry on the server, removes it from the statement's Itens and clears its Id,
    /// while the row object itself stays where it is displayed.
    /// </summary>
    private async void RemoveItemTitulo(ItemFaturaCartaoCorporativoDTO lancamento)
    {
        var res = await _controller.DeleteLancamento(lancamento);

        SelectedFatura.Fatura.Itens.Remove(lancamento);
        lancamento.Id = Guid.Empty;
        RaisePropertiesChanged();
        CollectionViewSource.GetDefaultView(Itens).Refresh();
        CollectionViewSource.GetDefaultView(Lancamentos).Refresh();
        CollectionViewSource.GetDefaultView(Encargos).Refresh();
    }

    private async void VisualizarTitulo(ItemTituloDTO itemTitulo)
    {
        if (itemTitulo == null)
            return;

        var res = await ApiHandler.TituloController().GetByItemTitulo(itemTitulo.Id);
        DialogHelper.CadastroDialog<TituloDTO>(res.Value!);
    }

    /// <summary>
    /// Closes the current dialog and asks, by message, for the title to open in TituloViewModel.
    /// </summary>
    private async void OpenTituloSugestao(ItemTituloDTO itemTitulo)
    {
        if (itemTitulo == null)
            return;

        var res = await ApiHandler.TituloController().GetByItemTitulo(itemTitulo.Id);
        WeakReferenceMessenger.Default.Send(new CloseDialogMsg());
        WeakReferenceMessenger.Default.Send(new OpenItemMenuViewModelMsg(typeof(TituloViewModel), res.Value));
    }
    #endregion

    #region Importar Arquivo
    /// <summary>
    /// Only Itaucard has an importer; for any other administrator import stays null, Importar is
    /// not called, and the method returns. The parsed statement goes through a dialog whose result
    /// is stored in _fatura before LoadArquivo applies it.
    /// </summary>
    private void ImportarArquivo()
    {
        Interfaces.IImportArquivoCartaoCorporativo? import = null;
        if (SelectedCartao.Administradora == AdministradoraCartaoCorporativo.Itaucard)
        {
            import = new ImportArquivoItaucard();
        }

        try
        {
            var fatura = import?.Importar(Session);
            if (fatura == null)
                return;

            _fatura = DialogHelper.ImportArquivoCartaoCorporativo(Session, SelectedCartao, fatura);
            LoadArquivo();
        }
        catch (Exception e)
        {
            Notification("Erro ao ler o arquivo", NotificationMsg.NotificationType.Error, e.ToString());
        }
    }
    #endregion

    #region Títulos
    /// <summary>
    /// Opens the add-entry dialog with title suggestions filtered by the statement's due date only.
    /// </summary>
    private async void AddTitulo()
    {
        Modal = true;
        AddingLancamento = true;
        await GetSugestoes(new()
        {
            Vencimento = SelectedFatura.DataVencimento
        });
    }

    private void AddEncargo()
    {
        Modal = true;
        AddingEncargo = true;
    }

    /// <summary>
    /// Drops suggested title items already linked to any entry in _lancamentos; a failed lookup
    /// closes the dialog.
    /// </summary>
    private async Task GetSugestoes(SugestaoLancamentoCartaoCorporativoInfo info)
    {
        try
        {
            var res = await _controller.GetItemSugestaoLancamento(info);
            var itens = res.Value;
            var items = new List<ItemTituloDTO>();
            foreach (var item in itens!)
            {
                if (!_lancamentos!.Any(x => x.ItemTitulo?.Id == item.Id))
                {
                    items.Add(item);
                }
            }
            SugestoesLancamento = new ObservableCollection<ItemTituloDTO>(items);
            SugestoesLancamento.FillItems(10);
        }
        catch (Exception e)
        {
            Modal = false;
        }
    }

    /// <summary>
    /// Requires a nature, a person and a payment form. Creates a title whose installments are
    /// generated from the statement and ValorParcela, saves it, and links the installment due on
    /// the statement's due date to an entry, either the one being linked or a new entry on the
    /// selected card item.
    /// </summary>
    private async void SaveTitulo()
    {
        if (NaturezaTitulo == null || EmitenteDestinatario == null || FormaPagamento == null)
            return;

        try
        {
            TituloDTO titulo = new()
            {
                Natureza = NaturezaTitulo,
                FormaPagamento = FormaPagamento,
                DataEmissao = DataEmissao,
                Bem = Bem
            };
            titulo.GerarParcelasCartaoCorporativo(SelectedFatura.Fatura, ValorParcela);

            // When the company is the issuer the chosen person is the recipient; otherwise the
            // person is the issuer.
            if (NaturezaTitulo.EmpresaEmitente)
                titulo.Destinatario = EmitenteDestinatario;
            else
                titulo.Emitente = EmitenteDestinatario;

            var resTitulo = await ApiHandler.TituloController().Save(titulo);
            titulo = resTitulo.Value!;

            var itemTitulo = titulo.ItemTitulos.Where(x => x.DataVencimento!.Value.Date == SelectedFatura.DataVencimento.Date).FirstOrDefault();

            ItemFaturaCartaoCorporativoDTO newItem = new();
            if (LancamentoVinculando != null)
            {
                newItem = LancamentoVinculando;
            }
            else
            {
                newItem.Data = itemTitulo!.DataEmissao;
                newItem.ItemCartao = SelectedItemCartao!.ItemCartao;
                newItem.Valor = itemTitulo.Valor;
                Lancamentos.Add(newItem);
            }
            newItem.ItemTitulo = itemTitulo;

            await SaveLancamento(newItem);

            // Closing the modal clears the mode flags; the form fields are then reset for the next
            // title.
            Modal = false;
            NaturezaTitulo = null;
            FormaPagamento = null;
            Bem = null;
            EmitenteDestinatario = null;
            ValorParcela = 0;
        }
        catch (Exception e)
        {
            Notification(e.Message, NotificationMsg.NotificationType.Error);
        }
    }
    #endregion

    #region Importação CSV
    /// <summary>
    /// Same merge as LoadArquivo, but for the selected statement: CSV rows are grouped by card item
    /// Id, rows without one become charges, and AConciliar is not changed.
    /// </summary>
    private async void ImportarCsv()
    {
        try
        {
            var import = new ImportCsvFaturaCartaoCorporativo();
            var itens = import.Importar(SelectedFatura.DataVencimento, Itens.Select(x => x.ItemCartao).ToList());

            if (itens.Count == 0)
                return;

            var cartaoIds = itens.Where(x => x.ItemCartaoId.HasValue).Select(x => x.ItemCartaoId).Distinct().ToList();

            foreach (var cartao in cartaoIds)
            {
                var itemCartao = Itens.FirstOrDefault(x => x.ItemCartao.Id == cartao);
                itemCartao!.Lancamentos = _lancamentos?.Where(x => x.ItemCartao?.Id == itemCartao.ItemCartao.Id).ToList() ?? [];

                var sugestoes = new List<LancamentoCartaoCorporativoInfo>();
                // cartao always has a value here, so this keeps exactly the rows for this card
                // item.
                foreach (var lancamento in itens.Where(x => x.ItemCartaoId.HasValue == cartao.HasValue && x.ItemCartaoId == cartao).OrderBy(x => x.Valor))
                {
                    var l = itemCartao.Lancamentos.FirstOrDefault(x => x.Valor == lancamento.Valor && x.Data!.Value.Date == lancamento.Data!.Value.Date);
                    if (l != null)
                    {
                        l.Descricao = lancamento.Descricao;
                    }
                    else
                    {
                        sugestoes.Add(new LancamentoCartaoCorporativoInfo
                        {
                            Valor = lancamento.Valor,
                            Data = lancamento.Data,
                            Vencimento = SelectedFatura.DataVencimento,
                            ItemCartaoId = cartao!.Value,
                            Descricao = lancamento.Descricao
                        });
                    }
                }

                var itensSugestao = await _controller.GetSugestaoLancamentos(sugestoes);
                foreach (var item in itensSugestao.Value!)
                {
                    itemCartao.Lancamentos.Add(item);
                }
            }

            foreach (var encargo in itens.Where(x => !x.ItemCartaoId.HasValue).OrderBy(x => x.Valor))
            {
                if (!_lancamentos!.Any(x => x.ItemCartao == null && x.Descricao == encargo.Descricao && x.Valor == encargo.Valor))
                    _lancamentos!.Add(new()
                    {
                        Data = encargo.Data,
                        Descricao = encargo.Descricao,
                        Valor = encargo.Valor,
                    });
            }

            Lancamentos = new(SelectedItemCartao!.Lancamentos);
            Lancamentos.FillItems(17);
            Encargos = new(_lancamentos!.Where(x => x.ItemCartao == null));
            Encargos.FillItems(2);
            CollectionViewSource.GetDefaultView(Itens).Refresh();
            RaisePropertiesChanged();
        }
        catch (Exception e)
        {
            Notification("Não foi possível importar o arquivo", NotificationMsg.NotificationType.Error);
        }
    }
    #endregion

    #region Vincular
    /// <summary>
    /// Only fully settled installments (APagar zero) are offered for linking to the whole
    /// statement.
    /// </summary>
    private async Task GetSugestoesTituloFatura(SugestaoLancamentoCartaoCorporativoInfo info)
    {
        try
        {
            var res = await _controller.GetItemSugestaoLancamento(info);
            var itens = res.Value;
            itens = itens!.Where(x => x.APagar == 0).ToList();
            SugestoesFatura = new ObservableCollection<ItemTituloDTO>(itens);
            SugestoesFatura.FillItems(18);
        }
        catch (Exception e)
        {
            Modal = false;
        }
    }

    /// <summary>
    /// Opens the link dialog pre-filled with the entry's value and date, picks a deferred payment
    /// form by instalment count and loads matching title suggestions.
    /// </summary>
    private async void VincularTitulo(ItemFaturaCartaoCorporativoDTO itemFatura)
    {
        Modal = true;
        AddingLancamento = true;

        Vinculando = true;
        LancamentoVinculando = itemFatura;

        ValorParcela = itemFatura.Valor;
        DataEmissao = itemFatura.Data;

        // A description containing two digits, a slash and two digits gets its last two characters
        // read as the instalment count, and an ANUIDADE entry is forced to 1. Example: a
        // description ending in 03/10 searches payment forms with 10 instalments; a parse failure
        // leaves FormaPagamento as it was.
        if(!string.IsNullOrWhiteSpace(itemFatura.Descricao) && Regex.Match(itemFatura.Descricao, @"[0-9]{2}/[0-9]{2}").Success)
        {
            try
            {
                var forma = itemFatura.Descricao.Substring(itemFatura.Descricao.Length - 2, 2);
                int parcela = int.Parse(forma);
                if (itemFatura.Descricao.StartsWith("ANUIDADE"))
                    parcela = 1;
                var resForma = await ApiHandler.FormaPagamentoController().Search<SearchFormaPagamentoInfo>(new()
                {
                    CondicaoPagamento = CondicaoPagamento.APrazo,
                    Parcelas = parcela
                });
                FormaPagamento = resForma.Value!.Items?.FirstOrDefault();
            }
            catch (Exception e) { }
        }
        else
        {
            var resForma = await ApiHandler.FormaPagamentoController().Search<SearchFormaPagamentoInfo>(new()
            {
                CondicaoPagamento = CondicaoPagamento.APrazo,
                Parcelas = 1
            });
            FormaPagamento = resForma.Value!.Items?.FirstOrDefault();
        }


        await GetSugestoes(new()
        {
            Vencimento = SelectedFatura.DataVencimento,
            Valor = itemFatura.Valor
        });
    }

    /// <summary>
    /// Links an existing title item: the entry being linked is reused, otherwise a new entry is
    /// made on the selected card item with the item's date and value; the dialog closes whether or
    /// not saving worked.
    /// </summary>
    private async void SelecionarTitulo(ItemTituloDTO itemTitulo)
    {
        try
        {
            ItemFaturaCartaoCorporativoDTO newItem = new();
            if(LancamentoVinculando != null)
            {
                newItem = LancamentoVinculando;
            }
            else
            {
                newItem.Data = itemTitulo.DataEmissao;
                newItem.ItemCartao = SelectedItemCartao!.ItemCartao;
                newItem.Valor = itemTitulo.Valor;
                Lancamentos.Add(newItem);
            }
            newItem.ItemTitulo = itemTitulo;

            await SaveLancamento(newItem);
        }
        catch(Exception e) { }
        finally{
            Modal = false;
        }
    }

    /// <summary>
    /// Attaches the chosen title to the statement and saves it. If that installment has a
    /// settlement, each linked title item with an amount still open gets a financial entry of the
    /// configured statement-payment type, for its open amount and dated at the settlement.
    /// </summary>
    private async void SelecionarTituloFatura(ItemTituloDTO itemTitulo)
    {
        try
        {
            var resTitulo = await ApiHandler.TituloController().GetByItemTitulo(itemTitulo.Id);
            SelectedFatura.Fatura.Titulo = resTitulo.Value;
            var resFatura = await ApiHandler.CartaoCorporativoController().SaveFatura(SelectedFatura.Fatura);
            SelectedFatura.Fatura = resFatura.Value;
            var resBaixa = await ApiHandler.BaixaTituloController().GetItensBaixaTituloByTitulo(SelectedFatura.Fatura.Titulo.Id);
            var itemBaixa = resBaixa.Value.FirstOrDefault(x => x.ItemTitulo.Id == itemTitulo.Id);

            if(itemBaixa != null)
            {
                var itensTitulo = _lancamentos!.Where(x => x.ItemTitulo != null && x.ItemTitulo.APagar > 0).Select(x => x.ItemTitulo).ToList();
                var res = await ApiHandler.ConfiguracaoFinanceiroController().GetByEmpresa();
                var configuracaoFinanceiro = res.Value;
                foreach (var item in itensTitulo)
                {
                    LancamentoFinanceiroDTO lf = new()
                    {
                        TipoLancamentoFinanceiro = configuracaoFinanceiro!.TipoLancamentoFinanceiroPagamentoFatura,
                        DataLancamento = itemBaixa.DataBaixa,
                        Valor = item.APagar,
                        ItemBaixa = itemBaixa,
                        IdItemTitulo = item.Id
                    };

                    await ApiHandler.LancamentoFinanceiroController().VincularItemTitulo(lf);
                }
            }
            CollectionViewSource.GetDefaultView(Faturas).Refresh();
            RaisePropertiesChanged();
        }
        catch(Exception e)
        {
        }
        finally
        {
            Modal = false;
        }
    }
    #endregion

    #region Pagamento Fatura
    /// <summary>
    /// Fills the payment dialog: paid is the sum of ValorPago plus SaldoLancamentos over linked
    /// title items, and entries without a title add nothing. Example: total 1000 with linked items
    /// at 300 paid and 100 balance gives 400 paid and 600 to pay.
    /// </summary>
    private async void PagarFatura()
    {
        Modal = true;
        PagandoFatura = true;
        ValorFatura = SelectedFatura.ValorTotal;
        ValorPagoFatura = SelectedFatura.Fatura?.Itens?.Sum(x => x.ItemTitulo?.ValorPago + x.ItemTitulo?.SaldoLancamentos) ?? 0;
        APagarFatura = ValorFatura - ValorPagoFatura;
        DataPagamento = SelectedFatura.DataVencimento;

        // _lancamentos is refreshed from the server for the list shown in the dialog and for
        // SavePagamentoFatura.
        var resItens = await _controller.GetLancamentos(SelectedFatura.Fatura.Id);
        _lancamentos = resItens.Value;
        ItensFatura = new ObservableCollection<ItemFaturaCartaoCorporativoDTO>(_lancamentos);
    }

    /// <summary>
    /// Creates a one-instalment title for the amount to pay, issued by the card administrator to
    /// the company and due on the statement date, then settles it through a dialog. The UI lock is
    /// released on both the success and the error path.
    /// </summary>
    private async void SavePagamentoFatura()
    {
        try
        {
            WeakReferenceMessenger.Default.Send(new LockMsg(true));
            var itensTitulo = _lancamentos.Where(x => x.ItemTitulo != null && x.ItemTitulo.APagar > 0).Select(x => x.ItemTitulo).ToList();

            var res = await ApiHandler.ConfiguracaoFinanceiroController().GetByEmpresa();
            var configuracaoFinanceiro = res.Value;

            var resFormaPagamento = await ApiHandler.FormaPagamentoController().Search<SearchInfo>(new());
            // Picks the first deferred payment form with exactly one instalment, or null when none
            // exists.
            var formaAVista = resFormaPagamento.Value?.Items?.FirstOrDefault(x => x.CondicaoPagamento == CondicaoPagamento.APrazo && x.Parcelas == 1);

            TituloDTO titulo = new()
            {
                Natureza = configuracaoFinanceiro!.NaturezaTituloFaturaCartaoCorporativo,
                Emitente = SelectedCartao.AdministradoraCartao?.GetPessoaDTO(),
                Destinatario = Session.Empresa.GetPessoaDTO(),
                FormaPagamento = formaAVista,
                ItemTitulos = [new()
                {
                    Valor = APagarFatura,
                    DataEmissao = SelectedFatura.DataVencimento,
                    DataVencimento = SelectedFatura.DataVencimento,
                    Parcela = 1
                }]
            };

            var resTitulo = await ApiHandler.TituloController().Save(titulo);
            titulo = resTitulo.Value!;

            SelectedFatura.Fatura.Titulo = titulo;
            var baixa = DialogHelper.BaixaTitulo(Session, titulo.ItemTitulos, SelectedFatura.DataVencimento);
            if (baixa != null)
            {
                var resBaixa = await ApiHandler.BaixaTituloController().Save(baixa);
                baixa = resBaixa.Value;

                // Each open title item gets a financial entry for its open amount, tied to the
                // first item of the saved settlement.
                foreach (var item in itensTitulo!)
                {
                    LancamentoFinanceiroDTO lf = new()
                    {
                        TipoLancamentoFinanceiro = configuracaoFinanceiro.TipoLancamentoFinanceiroPagamentoFatura,
                        Valor = item.APagar,
                        ItemBaixa = baixa!.Itens![0],
                        DataLancamento = baixa.DataBaixa,
                        IdItemTitulo = item.Id
                    };

                    await ApiHandler.LancamentoFinanceiroController().VincularItemTitulo(lf);
                }
            }

            var resFatura = await ApiHandler.CartaoCorporativoController().SaveFatura(SelectedFatura.Fatura!);
            SelectedFatura.Fatura = resFatura.Value;
            CollectionViewSource.GetDefaultView(Faturas).Refresh();
            WeakReferenceMessenger.Default.Send(new LockMsg(false));
            Modal = false;
            RaisePropertiesChanged();
        }
        catch (Exception ex)
        {
            WeakReferenceMessenger.Default.Send(new LockMsg(false));
            Modal = false;
            Notification(ex.Message, NotificationMsg.NotificationType.Error);
        }
    }
    #endregion

    #region Exportação
    /// <summary>
    /// Opens the entity report for the given statement.
    /// </summary>
    private void Export(FaturaCartaoCorporativoDTO faturaCartao)
    {
        DialogHelper.Relatorio(new()
        {
            Entidade = EntidadeRelatorio.FaturaCartaoCorporativo,
            Tipo = TipoRelatorio.Entidade,
            Entity = faturaCartao
        });
    }
    #endregion

    #region Fields
    private ApiClient.Controllers.CartaoCorporativoController _controller;
    /// <summary>
    /// Server entries of the selected statement, shared by loading, imports, suggestion filtering
    /// and payment; replaced on every fetch.
    /// </summary>
    private List<ItemFaturaCartaoCorporativoDTO>? _lancamentos;

    private ObservableCollection<CartaoCorporativoDTO>? cartoes;

    private int year;
    private CartaoCorporativoDTO? selectedCartao;
    private ObservableCollection<FaturaCartaoCorporativoView>? faturas;
    private FaturaCartaoCorporativoView? selectedFatura;
    private bool adding;
    private ObservableCollection<ItemCartaoCorporativoView>? itens;
    private ItemCartaoCorporativoView? selectedItemCartao;
    private ObservableCollection<ItemFaturaCartaoCorporativoDTO>? lancamentos;
    private ObservableCollection<ItemFaturaCartaoCorporativoDTO>? encargos;
    private decimal totalFatura;
    private decimal totalEncargos;
    private bool modal;
    private bool addingLancamento;
    private bool vinculandoTituloFatura;
    private bool addingEncargo;
    private bool pagandoFatura;
    private bool vinculando;
    private ItemFaturaCartaoCorporativoDTO? lancamentoVinculando;
    private ObservableCollection<ItemTituloDTO>? sugestoesLancamento;
    private ObservableCollection<ItemTituloDTO>? sugestoesFatura;
    private decimal valorFatura;
    private decimal valorPagoFatura;
    private decimal aPagarFatura;
    private DateTime? dataPagamento;
    private ObservableCollection<ItemFaturaCartaoCorporativoDTO>? itensFatura;
    private bool faturaPaga;
    private DateTime? dataEmissao;
    private FormaPagamentoDTO? formaPagamento;
    private NaturezaTituloDTO? naturezaTitulo;
    private BemDTO? bem;
    private bool comBem;
    /// <summary>
    /// Backing field of ValorParcela.
    /// </summary>
    private decimal valor;
    private PessoaDTO? emitenteDestinatario;
    private Type? typeEmitenteDestinatario;
    #endregion
}
