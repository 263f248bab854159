/*
 * Drives a screen for settling one or more title items by splitting the payment across wallets or
 * bank accounts, and for linking other billed or unbilled title items to each item as financial
 * entries. The caller passes the items with SetItens and may preset the date with SetDataBaixa or
 * the account with SetConta; Loaded then fetches accounts, wallets, entry types and the company's
 * financial configuration. Every payment row, item change and rate change goes through
 * UpdateTotais, which recomputes the amount paid and the amount left. The linking flow runs
 * ReferenciarTitulo, then AddTituloBaixado or AddTituloABaixar, then AddedItensTituloReferencia,
 * and ends with Referenciado. GetEntity detaches the item handlers and builds the result DTO.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.ModelView;
using Single.Services;
using System.Collections.ObjectModel;
using System.Windows.Data;
using static Single.Messages.NotificationMsg;
using System.Linq;
using ApiClient;
namespace Single.ViewModel;

public class BaixaTituloViewModel : ViewModelBase
{
   #region Fields

   /// <summary>
   /// Items as passed to SetItens; UpdateTotais sums their APagar, so SetItens must run before any
   /// action that recalculates totals.
   /// </summary>
   private List<ItemTituloDTO> _itens;
   private ConfiguracaoFinanceiroDTO _configuracao;
   /// <summary>
   /// Account passed to SetConta before the account list exists; Loaded matches it by Id against
   /// the loaded list.
   /// </summary>
   private ContaBancariaDTO? _contaBancaria;

   private BaixaTituloDTO entity;
   private ObservableCollection<string> listaTipoBaixa;
   /// <summary>
   /// Backing value for the string TipoBaixa property, which exposes it as its enum description.
   /// </summary>
   private TipoBaixa? tipoBaixa;
   private DateTime? dataBaixa;
   private List<CarteiraDTO> carteiras;
   private CarteiraDTO carteira;
   private List<ContaBancariaDTO> contas;
   private ContaBancariaDTO contaBancaria;
   private decimal valor;
   private ObservableCollection<BaixaTituloView> items;
   private decimal totalAPagar;
   private decimal valorPago;
   private ObservableCollection<ItemTituloBaixa> itensTitulo;
   private decimal juros;
   private decimal mora;
   private bool referenciando;
   private bool addingABaixar;
   private bool addingBaixados;
   private ItemTituloBaixa itemReferenciando;
   private ObservableCollection<TipoLancamentoFinanceiroDTO> tiposLancamentoFinanceiro;
   private ObservableCollection<ItemTituloReferencia> baixadosReferencia;
   private ObservableCollection<ItemTituloReferencia> aBaixarReferencia;
   private ObservableCollection<ItemTituloReferencia> itensTituloSelectedReferencia;

   #endregion

   #region Constructors

   /// <summary>
   /// Each command is bound to a private action. The payment-type choices are the enum's
   /// descriptions in alphabetical order, and the payment grid starts empty apart from
   /// FillItems(8).
   /// </summary>
   public BaixaTituloViewModel(ISessionService session) : base(session)
   {
      AddItemBaixaCommand = new RelayCommand(AddItemBaixa);
      RemoveItemCommand = new RelayCommand<BaixaTituloView>(RemoveItem);
      RecalcularJurosCommand = new RelayCommand(RecalcularJuros);
      RecalcularMoraCommand = new RelayCommand(RecalcularMora);
      ReferenciarTituloCommand = new RelayCommand<ItemTituloBaixa>(ReferenciarTitulo);
      AddTituloBaixadoCommand = new RelayCommand(AddTituloBaixado);
      AddTituloABaixarCommand = new RelayCommand(AddTituloABaixar);
      AddedItensTituloReferenciaCommand = new RelayCommand(AddedItensTituloReferencia);
      var list = new ObservableCollection<string>();
      foreach (var f in typeof(TipoBaixa).GetEnumListDescriptions<TipoBaixa>().OrderBy(x => x))
      {
         list.Add(f);
      }
      ListaTipoBaixa = list;
      Entity = new BaixaTituloDTO();
      Items = [];
      Items.FillItems(8);
   }

   #endregion

   #region Methods

   public BaixaTituloDTO GetEntity()
   {
      // Detaches UpdateTotais from every item before the DTO is built, so later interest or
      // penalty changes on these items no longer update this view model.
      _itens.ForEach(x => x.JurosMoraDelegate -= UpdateTotais);
      Entity = Items.ToList().ToBaixaTitulo(_itens, DataBaixa, _configuracao);
      return Entity;
   }

   public void SetItens(List<ItemTituloDTO> itens)
   {
      ItensTitulo = new ObservableCollection<ItemTituloBaixa>();
      _itens = itens;
      // Each item is wrapped with empty reference lists so the linking actions can append to them
      // without null checks, and its JurosMoraDelegate is hooked to UpdateTotais.
      _itens.ForEach(x =>
      {
         x.JurosMoraDelegate += UpdateTotais;
         ItensTitulo.Add(new ItemTituloBaixa
         {
            ItemTitulo = x,
            BaixadosReferencias = new List<ItemTituloReferencia>(),
            ABaixarReferencias = new List<ItemTituloReferencia>()
         });
      });
      // Compares calendar days only, so due dates of 10:00 and 18:00 on the same day count as
      // equal and that day becomes the payment date. This expects at least one item, each with a
      // due date set.
      if (_itens.All(x => x.DataVencimento.Value.Date == _itens.First().DataVencimento.Value.Date))
      {
         DataBaixa = _itens.First().DataVencimento;
      }

      ItensTitulo.FillItems(10);
      UpdateTotais();
   }

   public void SetDataBaixa(DateTime? dataBaixa)
   {
      // A null date is ignored, so a date set earlier (for example by SetItens) is kept.
      if (dataBaixa is not null)
      {
         DataBaixa = dataBaixa;
      }
   }

   public void SetConta(ContaBancariaDTO contaBancaria)
   {
      if (contaBancaria is not null)
      {
         // Writes the backing field instead of the TipoBaixa property, so the setter's default
         // wallet or account logic does not run here. The account itself is resolved later in
         // Loaded.
         tipoBaixa = Dominio.Enumerations.TipoBaixa.ContaCorrente;
         RaisePropertyChanged(nameof(TipoBaixa));
         _contaBancaria = contaBancaria;
      }
   }

   #endregion

   #region Loaded

   protected override async void Loaded()
   {
      // The four requests are awaited one after another. The configuration is stored before the
      // final TipoBaixa assignment, so the setter can apply CarteiraPadrao.
      var resultContas = await ApiHandler.ContaBancariaController().Search(new SearchInfo
      {
         Status = SearchEntityStatus.Ativo
      });

      var resultCarteiras = await ApiHandler.CarteiraController().Search(new SearchInfo
      {
         Status = SearchEntityStatus.Ativo
      });

      var resultTiposLancamento = await ApiHandler.TipoLancamentoFinanceiroController().Search(new SearchTipoLancamentoFinanceiroInfo
      {
         Status = SearchEntityStatus.Ativo,
         OperacaoFinanceiraCom = OperacaoFinanceiraCom.Receber
      });

      var configuracaoResult = await ApiHandler.ConfiguracaoFinanceiroController().GetByEmpresa();
      if (this.ProccessResult(configuracaoResult))
      {
         _configuracao = configuracaoResult.Value;
      }

      if (this.ProccessResult(resultContas))
      {
         Contas = resultContas.Value.Items?.ToList() ?? [];
         if (_contaBancaria is not null)
         {
            // Swaps the account from SetConta for the matching instance from the loaded list,
            // matched by Id, so a selection bound to Contas can find it. If none matches,
            // ContaBancaria becomes null.
            ContaBancaria = Contas.FirstOrDefault(x => x.Id == _contaBancaria.Id);
         }
      }
      if (this.ProccessResult(resultCarteiras))
      {
         Carteiras = resultCarteiras.Value.Items?.ToList() ?? [];
      }
      if (this.ProccessResult(resultTiposLancamento))
      {
         var collection = new ObservableCollection<TipoLancamentoFinanceiroDTO>();
         foreach (var tipoLancamento in resultTiposLancamento.Value.Items ?? [])
         {
            collection.Add(tipoLancamento);
         }
         TiposLancamentoFinanceiro = collection;
      }

      // The current time is used only when neither SetItens nor SetDataBaixa supplied a date.
      DataBaixa ??= DateTime.Now;
      // Assigning back through the setter also runs its defaults. A type preset by SetConta keeps
      // its description, and with no account chosen the first loaded account is selected. With no
      // preset, the first description alphabetically is used.
      TipoBaixa = TipoBaixa ?? ListaTipoBaixa?.FirstOrDefault();
   }

   #endregion

   #region Commands

   public RelayCommand AddItemBaixaCommand { get; set; }
   public RelayCommand<BaixaTituloView> RemoveItemCommand { get; set; }
   public RelayCommand RecalcularJurosCommand { get; set; }
   public RelayCommand RecalcularMoraCommand { get; set; }
   public RelayCommand<ItemTituloBaixa> ReferenciarTituloCommand { get; set; }
   public RelayCommand AddTituloBaixadoCommand { get; set; }
   public RelayCommand AddTituloABaixarCommand { get; set; }
   public RelayCommand AddedItensTituloReferenciaCommand { get; set; }

   #endregion

   #region Actions

   private void AddItemBaixa()
   {
      // A wallet row needs only a wallet, while a bank row also needs a positive amount. For
      // example, bank with Valor 0 adds nothing.
      if ((tipoBaixa == Dominio.Enumerations.TipoBaixa.CarteiraDigital && Carteira is not null)
         || (tipoBaixa == Dominio.Enumerations.TipoBaixa.ContaCorrente && ContaBancaria is not null && Valor > 0))
      {
         Items.Add(new BaixaTituloView
         {
            TipoBaixa = tipoBaixa.Value,
            Carteira = Carteira,
            Conta = ContaBancaria,
            Valor = Valor,
         });
         // After a row is added, the amount field is refilled with what is still owed. Example:
         // items owing 1000 and rows of 300 give ValorPago 300 and Valor 700.
         UpdateTotais();
         Valor = TotalAPagar;
         Items.FillItems(8);
      }
   }

   /// <summary>
   /// Removing a row frees its amount again, so Valor goes back up to the new remainder.
   /// </summary>
   private void RemoveItem(BaixaTituloView item)
   {
      Items.Remove(item);
      UpdateTotais();
      Valor = TotalAPagar;
      Items.FillItems(8);
   }

   private void ReferenciarTitulo(ItemTituloBaixa itemTitulo)
   {
      Referenciando = true;
      ItemReferenciando = itemTitulo;
      // The item's lists are copied into new collections for display, so FillItems on them does
      // not touch the item's own lists.
      BaixadosReferencia = [.. itemTitulo.BaixadosReferencias ?? []];
      ABaixarReferencia = [.. itemTitulo.ABaixarReferencias ?? []];
      BaixadosReferencia.FillItems(8);
      ABaixarReferencia.FillItems(8);
   }

   private async void AddTituloBaixado()
   {
      var result = await ApiHandler.TituloController().GetByItemTitulo(ItemReferenciando.ItemTitulo.Id);
      if (!result.IsSuccess)
      {
         Notification(result.Error.ToString(), NotificationType.Error);
         return;
      }
      var titulo = result.Value;
      // The counterpart is the recipient when the company issued the title and the issuer
      // otherwise. The title search is limited to that person.
      var pessoa = titulo.Natureza.EmpresaEmitente ? titulo.Destinatario : titulo.Emitente;
      var itensTitulo = DialogHelper.SelectTitulo(Session, new SearchTituloInfo
      {
         Faturados = true,
         IdPessoa = pessoa.Id
      });
      // If the dialog is cancelled or nothing is picked, the flags stay off and the current
      // selection is left unchanged.
      if (itensTitulo is null || itensTitulo.Count is 0)
      {
         return;
      }
      ItensTituloSelectedReferencia = [];
      foreach (var itemTitulo in itensTitulo)
      {
         // Each picked item gets a new entry with the first loaded entry type (null if none
         // loaded) and the item's full value.
         var lancamentoFinanceiroDTO = new LancamentoFinanceiroDTO
         {
            TipoLancamentoFinanceiro = TiposLancamentoFinanceiro?.FirstOrDefault(),
            Valor = itemTitulo.Valor
         };

         ItensTituloSelectedReferencia.Add(new ItemTituloReferencia
         {
            ItemTitulo = itemTitulo,
            Lancamento = lancamentoFinanceiroDTO
         });
      }
      ItensTituloSelectedReferencia.FillItems(6);
      // Read by AddedItensTituloReferencia to decide which list receives the selection.
      AddingBaixados = true;
   }

   private async void AddTituloABaixar()
   {
      // Same flow as AddTituloBaixado, but the search is for unbilled titles and the selection
      // goes to the to-settle list.
      var result = await ApiHandler.TituloController().GetByItemTitulo(ItemReferenciando.ItemTitulo.Id);
      if (!result.IsSuccess)
      {
         Notification(result.Error.ToString(), NotificationType.Error);
         return;
      }
      var titulo = result.Value;
      var pessoa = titulo.Natureza.EmpresaEmitente ? titulo.Destinatario : titulo.Emitente;
      var itensTitulo = DialogHelper.SelectTitulo(Session, new SearchTituloInfo
      {
         Faturados = false,
         IdPessoa = pessoa.Id
      });
      if (itensTitulo is null || itensTitulo.Count is 0)
      {
         return;
      }
      ItensTituloSelectedReferencia = [];
      foreach (var itemTitulo in itensTitulo)
      {
         var lancamentoFinanceiroDTO = new LancamentoFinanceiroDTO
         {
            TipoLancamentoFinanceiro = TiposLancamentoFinanceiro?.FirstOrDefault(),
            Valor = itemTitulo.Valor
         };

         ItensTituloSelectedReferencia.Add(new ItemTituloReferencia
         {
            ItemTitulo = itemTitulo,
            Lancamento = lancamentoFinanceiroDTO
         });
      }
      ItensTituloSelectedReferencia.FillItems(6);
      AddingABaixar = true;
   }

   private void AddedItensTituloReferencia()
   {
      if (AddingBaixados)
      {
         // Rows flagged Filler are dropped. No check for duplicates is made, so an item picked
         // twice is appended twice.
         var itensTitulo = ItensTituloSelectedReferencia.Where(x => !x.Filler).ToList();
         ItemReferenciando.BaixadosReferencias ??= [];
         ItemReferenciando.BaixadosReferencias.AddRange(itensTitulo);
         BaixadosReferencia = [.. ItemReferenciando.BaixadosReferencias];
         BaixadosReferencia.FillItems(8);
      }
      if (AddingABaixar)
      {
         var itensTitulo = ItensTituloSelectedReferencia.Where(x => !x.Filler).ToList();
         ItemReferenciando.ABaixarReferencias ??= [];
         ItemReferenciando.ABaixarReferencias.AddRange(itensTitulo);
         ABaixarReferencia = [.. ItemReferenciando.ABaixarReferencias];
         ABaixarReferencia.FillItems(8);
      }
      // Both flags are cleared whichever branch ran, which returns the screen from the selection
      // step to the reference lists.
      AddingABaixar = false;
      AddingBaixados = false;
   }

   /// <summary>
   /// Called from outside to confirm the references for ItemReferenciando. The item's
   /// LancamentosFinanceiro list must already exist.
   /// </summary>
   public void Referenciado()
   {
      // Entries with an empty Id are the unsaved ones added by an earlier call. Removing them
      // first means repeated confirmations replace those entries instead of duplicating them.
      ItemReferenciando.ItemTitulo.LancamentosFinanceiro.RemoveAll(x => x.Id == Guid.Empty);
      foreach (var itemTitulo in ItemReferenciando.BaixadosReferencias ?? [])
      {
         ItemReferenciando.ItemTitulo.LancamentosFinanceiro.Add(itemTitulo.Lancamento);
      }
      ItemReferenciando.ItemTitulo.LancamentoFinanceirosReferencia?.RemoveAll(x => x.Id == Guid.Empty);
      foreach (var itemTitulo in ItemReferenciando.ABaixarReferencias ?? [])
      {
         ItemReferenciando.ItemTitulo.LancamentoFinanceirosReferencia ??= [];
         var novoLancamento = itemTitulo.Lancamento;
         // The same entry object is changed in place, so its IdItemTitulo now points to the linked
         // item, not to ItemReferenciando.
         novoLancamento.IdItemTitulo = itemTitulo.ItemTitulo.Id;
         ItemReferenciando.ItemTitulo.LancamentoFinanceirosReferencia.Add(novoLancamento);
      }
      // The item objects do not signal these changes, so the grid view is refreshed by hand before
      // the totals are recomputed.
      CollectionViewSource.GetDefaultView(ItensTitulo).Refresh();
      UpdateTotais();
      // Also clears both adding flags through the Referenciando setter.
      Referenciando = false;
   }

   /// <summary>
   /// The remainder is floored at zero. Example: items owing 1000 with rows of 1200 give ValorPago
   /// 1200 and TotalAPagar 0, not -200. Valor is then prefilled with that remainder.
   /// </summary>
   private void UpdateTotais()
   {
      ValorPago = Items.Sum(x => x.Valor);
      TotalAPagar = _itens.Sum(x => x.APagar) - ValorPago;
      if (TotalAPagar < 0)
      {
         TotalAPagar = 0;
      }

      Valor = TotalAPagar;
   }

   /// <summary>
   /// One interest rate is applied to every row, and each item then recalculates its interest and
   /// penalty.
   /// </summary>
   private void RecalcularJuros()
   {
      foreach (var itemTitulo in ItensTitulo)
      {
         itemTitulo.ItemTitulo.JurosTitulo = Juros;
         itemTitulo.ItemTitulo.CalcularJurosMora();
      }
      CollectionViewSource.GetDefaultView(ItensTitulo).Refresh();
      UpdateTotais();
   }

   /// <summary>
   /// Same as RecalcularJuros, but it sets the penalty value on every row.
   /// </summary>
   private void RecalcularMora()
   {
      foreach (var itemTitulo in ItensTitulo)
      {
         itemTitulo.ItemTitulo.MoraTitulo = Mora;
         itemTitulo.ItemTitulo.CalcularJurosMora();
      }
      CollectionViewSource.GetDefaultView(ItensTitulo).Refresh();
      UpdateTotais();
   }

   #endregion

   #region Properties

   public BaixaTituloDTO Entity
   {
      get => entity;
      set
      {
         entity = value;
         RaisePropertyChanged(nameof(Entity));
      }
   }

   public ObservableCollection<string> ListaTipoBaixa
   {
      get => listaTipoBaixa;
      set
      {
         listaTipoBaixa = value;
         RaisePropertyChanged(nameof(ListaTipoBaixa));
      }
   }

   /// <summary>
   /// The UI binds this property to the description text. Choosing a wallet applies the configured
   /// default wallet when there is one. Any other type selects the first account only if no account
   /// is chosen yet, so a preset or user choice is kept.
   /// </summary>
   public string TipoBaixa
   {
      get => tipoBaixa?.GetDescriptionFromEnum();
      set
      {
         tipoBaixa = value.GetEnumFromDescription<TipoBaixa>();
         if (tipoBaixa == Dominio.Enumerations.TipoBaixa.CarteiraDigital)
         {
            if (_configuracao?.CarteiraPadrao is not null)
            {
               Carteira = _configuracao.CarteiraPadrao;
            }
         }
         else
         {
            if (Contas?.Count > 0 && ContaBancaria is null)
            {
               ContaBancaria = Contas[0];
            }
         }
         RaisePropertyChanged(nameof(TipoBaixa));
      }
   }

   public DateTime? DataBaixa
   {
      get => dataBaixa;
      set
      {
         dataBaixa = value;
         RaisePropertyChanged(nameof(DataBaixa));
      }
   }

   public List<CarteiraDTO> Carteiras
   {
      get => carteiras;
      set
      {
         carteiras = value;
         RaisePropertyChanged(nameof(Carteiras));
      }
   }

   public CarteiraDTO Carteira
   {
      get => carteira;
      set
      {
         carteira = value;
         RaisePropertyChanged(nameof(Carteira));
      }
   }

   public List<ContaBancariaDTO> Contas
   {
      get => contas;
      set
      {
         contas = value;
         RaisePropertyChanged(nameof(Contas));
      }
   }

   public ContaBancariaDTO ContaBancaria
   {
      get => contaBancaria;
      set
      {
         contaBancaria = value;
         RaisePropertyChanged(nameof(ContaBancaria));
      }
   }

   public decimal Valor
   {
      get => valor;
      set
      {
         valor = value;
         RaisePropertyChanged(nameof(Valor));
      }
   }

   public ObservableCollection<BaixaTituloView> Items
   {
      get => items;
      set
      {
         items = value;
         RaisePropertyChanged(nameof(Items));
      }
   }

   public decimal TotalAPagar
   {
      get => totalAPagar;
      set
      {
         totalAPagar = value;
         RaisePropertyChanged(nameof(TotalAPagar));
      }
   }

   public decimal ValorPago
   {
      get => valorPago;
      set
      {
         valorPago = value;
         RaisePropertyChanged(nameof(ValorPago));
      }
   }

   public ObservableCollection<ItemTituloBaixa> ItensTitulo
   {
      get => itensTitulo;
      set
      {
         itensTitulo = value;
         RaisePropertyChanged(nameof(ItensTitulo));
      }
   }

   public decimal Juros
   {
      get => juros;
      set
      {
         juros = value;
         RaisePropertyChanged(nameof(Juros));
      }
   }

   public decimal Mora
   {
      get => mora;
      set
      {
         mora = value;
         RaisePropertyChanged(nameof(Mora));
      }
   }

   /// <summary>
   /// Opening or closing the reference panel always resets both adding flags, so a stale selection
   /// step never shows on reopen.
   /// </summary>
   public bool Referenciando
   {
      get => referenciando;
      set
      {
         referenciando = value;
         AddingBaixados = false;
         AddingABaixar = false;
         RaisePropertyChanged(nameof(Referenciando));
      }
   }

   public bool AddingABaixar
   {
      get => addingABaixar;
      set
      {
         addingABaixar = value;
         RaisePropertyChanged(nameof(AddingABaixar));
      }
   }

   public bool AddingBaixados
   {
      get => addingBaixados;
      set
      {
         addingBaixados = value;
         RaisePropertyChanged(nameof(AddingBaixados));
      }
   }

   public ItemTituloBaixa ItemReferenciando
   {
      get => itemReferenciando;
      set
      {
         itemReferenciando = value;
         RaisePropertyChanged(nameof(ItemReferenciando));
      }
   }

   public ObservableCollection<TipoLancamentoFinanceiroDTO> TiposLancamentoFinanceiro
   {
      get => tiposLancamentoFinanceiro;
      set
      {
         tiposLancamentoFinanceiro = value;
         RaisePropertyChanged(nameof(TiposLancamentoFinanceiro));
      }
   }

   public ObservableCollection<ItemTituloReferencia> BaixadosReferencia
   {
      get => baixadosReferencia;
      set
      {
         baixadosReferencia = value;
         RaisePropertyChanged(nameof(BaixadosReferencia));
      }
   }

   public ObservableCollection<ItemTituloReferencia> ABaixarReferencia
   {
      get => aBaixarReferencia;
      set
      {
         aBaixarReferencia = value;
         RaisePropertyChanged(nameof(ABaixarReferencia));
      }
   }

   /// <summary>
   /// Working list for the selection step. It is replaced by each add action and filtered for
   /// Filler rows when confirmed.
   /// </summary>
   public ObservableCollection<ItemTituloReferencia> ItensTituloSelectedReferencia
   {
      get => itensTituloSelectedReferencia;
      set
      {
         itensTituloSelectedReferencia = value;
         RaisePropertyChanged(nameof(ItensTituloSelectedReferencia));
      }
   }

   #endregion

}
