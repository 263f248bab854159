/*
 * Backs the form for creating and editing a movement (MovimentoDTO), with its items, payment,
 * referenced movements, transport data and fiscal (NF-e) data. Most properties read and write
 * straight through to Entity and raise change notifications. Items and Referenciados are
 * observable copies of the entity's lists, padded with filler rows by FillItems, so filler rows
 * are filtered out whenever a list is written back. SetEntity and Loaded prepare the form, and
 * SetNaturezaOperacao sets the issuer and fiscal flags and builds fiscal data for new fiscal
 * movements. Item and value edits end in UpdateTotais, while Save and EnviarNfe talk to the server
 * through the API controllers.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using EnumExtensions = Single.Extensions.EnumExtensions;
using Single.Helper;
using Single.ModelView;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Single.ViewModel
{
  public class MovimentoViewModel : CadastroBaseViewModel<MovimentoDTO>
  {
    /// <summary>
    /// Set after a successful import and cleared by Loaded. While set, Save on an automatic-billing
    /// operation opens the payment dialog even when the existing payment already covers the total.
    /// </summary>
    private bool _imported;
    private bool _sending;
    /// <summary>
    /// Chosen in SetNaturezaOperacao from the operation's counterpart kind. It keeps its previous
    /// value when that kind is null or not one of the mapped cases.
    /// </summary>
    private Type typeEmitenteDestinatario;
    private ObservableCollection<SerieDocumentoFiscalDTO> seriesDocumentoFiscal;
    /// <summary>
    /// Loaded assigns this field directly instead of going through the property, so loading an
    /// existing movement skips the setter's writes of series, series id and number.
    /// </summary>
    private SerieDocumentoFiscalDTO serieDocumentoFiscal;
    private bool empresaEmitente;
    private bool fiscal;
    /// <summary>
    /// The list the form shows, filler rows included. Entity.Itens holds only the real items,
    /// rebuilt from this list after adding or removing.
    /// </summary>
    private ObservableCollection<ItemMovimentoDTO> items;
    private bool hasServicoOrigem;
    private ServicoDTO servicoOrigem;
    /// <summary>
    /// IsInvalid, erros and movimentoInvalid are filled together by Invalidate when NF-e validation
    /// fails.
    /// </summary>
    private bool isInvalid;
    private ObservableCollection<string> erros;
    private string movimentoInvalid;
    private List<string> ufs;
    private ObservableCollection<MovimentoDTO> referenciados;

    public MovimentoViewModel(ISessionService session) : base(session)
    {
      // 1) Inicializa os RelayCommands
      AddItemCommand = new RelayCommand(AddItem);
      EditItemCommand = new RelayCommand(EditItem);
      RemoveItemCommand = new RelayCommand(RemoveItem);
      SelectItemCommand = new RelayCommand<ItemMovimentoDTO>(SelectItem);
      SelectItemPagamentoCommand = new RelayCommand<ItemPagamentoDTO>(SelectItemPagamento);
      EditPagamentoCommand = new RelayCommand(EditPagamento);

      // The form binds to these description strings. The ModalidadeFrete property turns a chosen
      // description back into the enum value.
      ListaModalidadeFrete = EnumExtensions.GetEnumListDescriptions<ModalidadeFrete>(typeof(ModalidadeFrete)).ToList();

      CancelarCommand = new RelayCommand(Cancelar);

      ImprimirCommand = new RelayCommand(Imprimir);

      ImportarCommand = new RelayCommand(Importar);

      EnviarNfeCommand = new RelayCommand(EnviarNfe);

      AddReferenciadoCommand = new RelayCommand(AddReferenciado);

      RemoverReferenciadoCommand = new RelayCommand<MovimentoDTO>(RemoverReferenciado);

      MovimentosEstoqueCommand = new RelayCommand(MovimentosEstoque);

      Ufs = MunicipiosHelper.GetUfs();
    }

    public RelayCommand AddItemCommand { get; set; }

    public RelayCommand EditItemCommand { get; set; }

    public RelayCommand ImportarCommand { get; set; }

    public RelayCommand<ItemMovimentoDTO> SelectItemCommand { get; set; }

    public RelayCommand RemoveItemCommand { get; set; }

    public RelayCommand EditPagamentoCommand { get; set; }

    public RelayCommand CancelarCommand { get; set; }

    public RelayCommand<ItemPagamentoDTO> SelectItemPagamentoCommand { get; set; }

    public RelayCommand ImprimirCommand { get; set; }

    public RelayCommand AddReferenciadoCommand { get; set; }

    public RelayCommand MovimentosEstoqueCommand { get; set; }

    public RelayCommand<MovimentoDTO> RemoverReferenciadoCommand { get; set; }

    public RelayCommand EnviarNfeCommand { get; set; }

    /// <summary>
    /// Sends the current in-memory Entity to the report dialog as a single-entity movement report.
    /// </summary>
    private void Imprimir()
    {
      DialogHelper.Relatorio(new RelatorioInfo() { Entity = Entity, Entidade = EntidadeRelatorio.Movimento, Tipo = TipoRelatorio.Entidade });
    }

    /// <summary>
    /// After the base copy, the id of every child record (items, their fiscal and tax parts, stock
    /// movements, payment, payment items and title entries) is reset to Guid.Empty, so the copy
    /// carries no ids of the source's children. The origin service link, fiscal data and number are
    /// also dropped.
    /// </summary>
    protected override void Clone()
    {
      base.Clone();

      HasServicoOrigem = false;

      ServicoOrigem = null;

      foreach (var item in Items ?? new ObservableCollection<ItemMovimentoDTO>())
      {
        item.Id = Guid.Empty;

        if (item.ItemMovimentoFiscal != null)
        {

          item.ItemMovimentoFiscal.Id = Guid.Empty;

          if (item.ItemMovimentoFiscal.Icms != null)
          {
            item.ItemMovimentoFiscal.Icms.Id = Guid.Empty;
          }

          if (item.ItemMovimentoFiscal.Pis != null)
          {
            item.ItemMovimentoFiscal.Pis.Id = Guid.Empty;
          }

          if (item.ItemMovimentoFiscal.Cofins != null)
          {
            item.ItemMovimentoFiscal.Cofins.Id = Guid.Empty;
          }

          if (item.ItemMovimentoFiscal.Ipi != null)
          {
            item.ItemMovimentoFiscal.Ipi.Id = Guid.Empty;
          }

        }

        if (item.MovimentoEstoque != null)
        {
          item.MovimentoEstoque.Id = Guid.Empty;
          // The stock movement is also detached from the source movement's id.
          item.MovimentoEstoque.IdMovimento = Guid.Empty;
        }

      }

      if (this.Pagamento != null)
      {

        this.Pagamento.Id = Guid.Empty;

        foreach (var item in this.Pagamento.Itens ?? new List<ItemPagamentoDTO>())
        {

          item.Id = Guid.Empty;

          if (item.Titulo != null)
          {

            item.Titulo.Id = Guid.Empty;

            foreach (var item1 in item.Titulo.ItemTitulos ?? new List<ItemTituloDTO>())
            {
              item1.Id = Guid.Empty;
            }

          }

        }

      }

      // The copy starts without fiscal data or number, so a new series and number have to be
      // chosen for it.
      Entity.MovimentoFiscal = null;

      Numero = null;

      // A null property name is the INotifyPropertyChanged signal to refresh every binding at
      // once.
      RaisePropertyChanged(null);

    }

    /// <summary>
    /// Opens the stock dialog for the real items only. The converted quantity and stock movement of
    /// each returned item are copied onto the item in Items with the same Id. Returned items with
    /// no match are ignored, and a null dialog result changes nothing.
    /// </summary>
    private void MovimentosEstoque()
    {

      var items = this.Items?.Where(x => !x.Filler).ToList() ?? new List<ItemMovimentoDTO>();

      foreach (var item in DialogHelper.MovimentosEstoque(items) ?? new List<ItemMovimentoDTO>())
      {

        var i = this.Items?.FirstOrDefault(x => x.Id == item.Id);

        if (i != null)
        {
          i.QuantidadeConvertida = item.QuantidadeConvertida;
          i.MovimentoEstoque = item.MovimentoEstoque;
        }

      }

    }

    /// <summary>
    /// This is async void, so the catch is what keeps an import failure from escaping to the UI
    /// dispatcher; the full exception text goes into the notification.
    /// </summary>
    private async void Importar()
    {

      try
      {

        // The company is set on the entity before the picker opens.
        this.Entity.Empresa = Session.Empresa;

        var movs = DialogHelper.SelectMovimento(Session);

        if (movs != null)
        {
          // Payment import follows the operation's Pagamento flag, and defaults to false when no
          // operation is chosen.
          await Referenciar(movs, NaturezaOperacao?.Pagamento ?? false);
          _imported = true;
        }

      }
      catch (Exception ex)
      {
        Notification("Erro ao importar", Messages.NotificationMsg.NotificationType.Error, ex.ToString());
      }

    }

    private async void EnviarNfe()
    {

      if (Entity == null || _sending)
      {
        return;
      }

      // Raised before the server fetch, so further clicks return at the guard above while the
      // movement is fetched, validated and sent. Each way out below lowers it again.
      _sending = true;

      // The movement is fetched again from the server by id, so the NF-e is built from the saved
      // record. Unsaved edits on the form are not sent.
      var mov = await _controller.Get(Entity.Id);

      if (!mov.ProccessResult(this))
      {
        _sending = false;
        return;
      }

      // Validation runs against the session company. When it fails, the errors go to the
      // invalid-state properties labelled with the movement's code, and nothing is sent.
      var validateResult = mov.Value.ValidarNfe(Session.Empresa);

      if (!validateResult.IsValid)
      {
        _sending = false;
        Invalidate($"Movimento: {mov.Value.Codigo}", validateResult.Errors ?? new List<string>());
        return;
      }

      try
      {
      var res = await new NfeHelper(Session).EnviarNfe(mov.Value, DialogHelper.GetNfeSender(), false);

      if (res.ProccessResult(this))
      {
        // Status 100 is the NF-e authorised status. Only then is Entity replaced by the returned
        // movement; any other status leaves the form's entity as it was.
        if (res.Value.cStat == 100)
        {
          Entity = res.Value.Movimento;
        }
      }
      }
      finally
      {
        _sending = false;
      }

    }

    /// <summary>
    /// Copies the errors into a new collection and assigns it, so the binding receives a fresh
    /// instance instead of an in-place change.
    /// </summary>
    private void Invalidate(string movimento, List<string> errors)
    {
      IsInvalid = true;
      MovimentoInvalid = movimento;
      var lista = new ObservableCollection<string>();
      foreach (var item in errors)
      {
        lista.Add(item);
      }
      Errors = lista;
    }

    /// <summary>
    /// For each chosen movement, fetches the full record from the server and lets
    /// Entity.Referenciar merge it in. Afterwards it rebuilds Items and Referenciados from the
    /// entity and recomputes totals. Counterpart and employee are re-raised so the form shows
    /// whatever the merge left in them.
    /// </summary>
    public async Task Referenciar(List<MovimentoDTO> movimentos, bool importPagamento = true)
    {

      foreach (var item in movimentos)
      {

        var res = await ApiHandler.MovimentoController().Get(item.Id);

        res.ProccessResult(this);

        var movimentoOrigem = res.Value;

        List<ItemEstoqueDTO> itensEstoque = null;

        // The check is an explicit == false, so a null operation or null flag skips the lookup and
        // itensEstoque stays null.
        if(movimentoOrigem.NaturezaOperacao?.MovimentaEstoque == false)
        {
          // Stock items are looked up for the product ids of items that have a product. With no
          // products, an empty id list is sent.
          itensEstoque = (await ApiHandler.ItemEstoqueController().GetByProdutos(movimentoOrigem.Itens?.Where(x => x.Produto != null).Select(x => x.Produto.Id)?.ToList() ?? new List<Guid>())).Value;
        }

        Entity?.Referenciar(movimentoOrigem, itensEstoque);

      }

      var itens = new ObservableCollection<ItemMovimentoDTO>();

      foreach (var item in Entity?.Itens ?? new List<ItemMovimentoDTO>())
      {
        itens.Add(item);
      }

      this.Items = itens;
      this.Items?.FillItems();

      var referenciados = new ObservableCollection<MovimentoDTO>();

      foreach (var item in Entity?.Referenciados ?? new List<MovimentoDTO>())
      {
        referenciados.Add(item);
      }

      this.Referenciados = referenciados;
      this.Referenciados?.FillItems();

      this.RaisePropertyChanged(nameof(EmitenteDestinatario));
      this.RaisePropertyChanged(nameof(Funcionario));

      UpdateTotais();

    }

    /// <summary>
    /// Filler rows, rows without a title and titles not yet saved are skipped, since there is
    /// nothing to fetch for them. Otherwise a fresh copy of the title is loaded and opened in its
    /// edit dialog.
    /// </summary>
    private async void SelectItemPagamento(ItemPagamentoDTO itemPagamento)
    {

      if (itemPagamento == null || itemPagamento.Filler || itemPagamento.Titulo == null || itemPagamento.Titulo.IsNew)
      {
        return;
      }

      var res = await ApiHandler.TituloController().Get(itemPagamento.Titulo.Id);

      if (res.ProccessResult(this))
      {
        DialogHelper.CadastroDialog(res.Value);
        return;
      }

    }

    /// <summary>
    /// Selection is kept as an IsSelected flag on the items, one at a time: the previously flagged
    /// item is cleared before the new one is set. Filler rows can't be selected, so SelectedItem is
    /// never a filler.
    /// </summary>
    private void SelectItem(ItemMovimentoDTO item)
    {

      if (item == null || item.Filler)
      {
        return;
      }

      var itemSelecionado = this.Items?.Where(x => x.IsSelected)?.FirstOrDefault();

      if (itemSelecionado != null)
      {
        itemSelecionado.IsSelected = false;
      }

      item.IsSelected = true;

      // SelectedItem is computed from the flags, so it has to be raised by hand.
      this.RaisePropertyChanged(nameof(SelectedItem));

    }

    private async void AddItem()
    {

      // The last argument is true only when the counterpart is explicitly non-default (Padrao ==
      // false) and its UF differs from the company's. For example, a counterpart in SP with the
      // company in MG gives true, while a null Padrao gives false.
      var movi = await DialogHelper.ItemMovimento(Session, NaturezaOperacao, null, ((this.EmitenteDestinatario?.Padrao == false) && this.EmitenteDestinatario.Endereco?.UF != Session.Empresa?.Endereco?.UF));

      if (movi != null)
      {
        Items?.Add(movi);
        Items?.FillItems();
        // FillItems runs before this, so the filler rows are filtered out before Entity.Itens is
        // replaced.
        Entity.Itens = Items?.Where(x => !x.Filler)?.ToList();
        UpdateTotais();
      }

    }

    private async void EditItem()
    {

      if (SelectedItem == null || SelectedItem.Filler)
      {
        return;
      }

      SelectedItem = await DialogHelper.ItemMovimento(Session, NaturezaOperacao, SelectedItem, ((this.EmitenteDestinatario?.Padrao == false) && this.EmitenteDestinatario.Endereco?.UF != Session.Empresa?.Endereco?.UF));

      // The list is redrawn so changes to the edited item's fields show up, since the collection
      // itself reports no change.
      System.Windows.Data.CollectionViewSource.GetDefaultView(Items).Refresh();

      UpdateTotais();

    }

    private void RemoveItem()
    {
      if (this.SelectedItem != null)
      {
        this.Items?.Remove(this.SelectedItem);
        this.Items?.FillItems();
        // Entity.Itens is rebuilt from the remaining real items, the same way AddItem does it.
        this.Entity.Itens = this.Items?.Where(x => !x.Filler)?.ToList();
        UpdateTotais();
      }
    }

    /// <summary>
    /// Cancels on the server only after the user confirms. When the result is accepted, the entity
    /// is flagged as cancelled through the Cancelado property.
    /// </summary>
    private async void Cancelar()
    {
      if (this.Entity == null)
      {
        return;
      }

      if (!DialogHelper.YesOrNo("Deseja realmente cancelar o Movimento?"))
      {
        return;
      }

      var resu = await new MovimentoHelper(this.Session).Cancelar(this.Entity);

      if (resu.ProccessResult(this))
      {
        this.Cancelado = true;
        return;
      }

    }

    public delegate void UpdateTotaisDelegate();

    /// <summary>
    /// Optional hook the host can set. UpdateTotais calls it after all totals have been raised.
    /// </summary>
    public UpdateTotaisDelegate DelegateUpdateTotais { get; set; }

    /// <summary>
    /// Recomputes the entity's totals, then re-raises every total property because they are all
    /// computed reads of Entity. Fiscal totals are raised only when fiscal data exists, since they
    /// read 0 otherwise. The item view is refreshed last, so values recomputed on items show up.
    /// </summary>
    public void UpdateTotais()
    {

      Entity?.CalcularTotais();

      RaisePropertyChanged(nameof(ValorSubTotal));
      RaisePropertyChanged(nameof(ValorTotal));
      RaisePropertyChanged(nameof(ValorAcrescimo));
      RaisePropertyChanged(nameof(ValorDesconto));
      RaisePropertyChanged(nameof(ValorFrete));
      RaisePropertyChanged(nameof(ValorDespesas));

      if (Entity?.MovimentoFiscal != null)
      {
        RaisePropertyChanged(nameof(BaseCalculoIcms));
        RaisePropertyChanged(nameof(ValorIcms));
        RaisePropertyChanged(nameof(BaseCalculoIcmsSubs));
        RaisePropertyChanged(nameof(ValorIcmsSubs));
        RaisePropertyChanged(nameof(BaseCalculoIpi));
        RaisePropertyChanged(nameof(ValorIpi));
        RaisePropertyChanged(nameof(BaseCalculoCofins));
        RaisePropertyChanged(nameof(ValorCofins));
        RaisePropertyChanged(nameof(BaseCalculoPis));
        RaisePropertyChanged(nameof(ValorPis));
      }

      if(DelegateUpdateTotais != null)
      {
        DelegateUpdateTotais();
      }

      System.Windows.Data.CollectionViewSource.GetDefaultView(Items).Refresh();

    }

    /// <summary>
    /// Checks run in order, and the first failure shows its message and returns false. A
    /// counterpart is required only when an operation exists and is not a budget (Orcamento ==
    /// false).
    /// </summary>
    protected override bool Validate()
    {

      if (NaturezaOperacao?.Orcamento == false && EmitenteDestinatario == null)
      {
        Notification("Informe um Emitente/Destinatário", Messages.NotificationMsg.NotificationType.Error);
        return false;
      }

      if (Items?.Where(x => !x.Filler)?.Count() == 0)
      {
        Notification("Adicione ao menos um Item", Messages.NotificationMsg.NotificationType.Error);
        return false;
      }

      if (!this.DataEmissao.HasValue)
      {
        Notification("Selecione a data de Emissão", Messages.NotificationMsg.NotificationType.Error);
        return false;
      }

      if (!this.DataMovimento.HasValue)
      {
        Notification("Selecione a data de Movimento", Messages.NotificationMsg.NotificationType.Error);
        return false;
      }

      return true;

    }

    /// <summary>
    /// Returns null when there is no operation or entity, when editing is blocked, when validation
    /// fails or when an exception is thrown. Lock is released in finally, so the form is unlocked
    /// even when saving throws.
    /// </summary>
    public override async Task<MovimentoDTO> Save()
    {

      if(NaturezaOperacao == null || Entity == null)
      {
        return null;
      }

      // An existing movement issued by the company whose NfeStatus is 100 can only be edited by
      // support or superuser sessions.
      if (!Inserting && NaturezaOperacao.EmpresaEmitente)
      {
        if(Entity.NfeStatus == 100 && !IsSuporte && !IsSuperUser)
        {
          Notification("Não é possível editar um movimento com uma NF-e vinculada", Messages.NotificationMsg.NotificationType.Error);
          return null;
        }
      }

      if (this.Inserting)
      {
        // The registration date is stamped before validation, so a failed validation still leaves
        // it on the entity.
        Entity.DataCadastro = DateTime.Now;
      }

      if (!Validate())
      {
        return null;
      }

      Lock(true);

      try
      {

        if (!NaturezaOperacao.OperacaoFiscal)
        {
          Entity.MovimentoFiscal = null;
        }

        if (NaturezaOperacao.EmpresaEmitente && NaturezaOperacao.OperacaoFiscal)
        {
          // A missing NF-e configuration shows an error here but does not stop the save.
          if (Session.ConfiguracaoNfe != null)
          {
            Entity.MovimentoFiscal?.ConfigurarFiscal(NaturezaOperacao, Session.ConfiguracaoNfe, Session.Empresa, EmitenteDestinatario);
          }
          else
          {
            Notification("Configuração da NF-e não definida", Messages.NotificationMsg.NotificationType.Error);
          }
        }

        // The payment dialog opens only for new movements on automatic-billing operations, and
        // only when there is no payment, the paid value is below the total, the movement comes
        // from a manifestation, or it was imported. For example, a total of 500 with 300 paid
        // opens it. Closing the dialog without a result keeps the current payment.
        if(NaturezaOperacao.FaturamentoAutomatico && this.Inserting && (Pagamento == null || (Pagamento?.ValorPago < Entity.ValorTotal) || Entity.IdManifestacao != null || _imported))
        {
          var res = DialogHelper.Pagamento(Entity);
          if(res != null && res.Result && res.Pagamento != null)
          {
            Entity.Pagamento = res.Pagamento;
          }
        }

        // The second argument is true for an update and false for an insert.
        var res1 = await _controller.Save(Entity, !Inserting);

        if (res1.ProccessResult(this))
        {

          Entity = res1.Value;

          this.Notification("Salvo com sucesso!");

          Inserting = false;

          // Cost and sale prices are recalculated only for items whose stock movement has a stock
          // item, using the saved entity's items.
          if (NaturezaOperacao.CalculaPrecoCustoVenda)
          {
            var resu = await ApiHandler.ItemEstoqueController().CalculoPrecoCustoVenda(Entity.Itens?.Where(x => x.MovimentoEstoque != null && x.MovimentoEstoque.ItemEstoque != null)?.Select(x => x.MovimentoEstoque.ItemEstoque.Id)?.ToList() ?? new List<Guid>());
            if (resu.ProccessResult(this))
            {
              DialogHelper.CalculoPrecoCustoVenda(resu.Value);
            }
          }

        }

        return Entity;

      }
      catch (Exception ex)
      {
        Notification("Erro ao salvar", Messages.NotificationMsg.NotificationType.Error, ex.ToString());
        return null;
      }
      finally
      {
        Lock(false);
      }

    }

    /// <summary>
    /// Only a confirmed dialog result that carries a payment replaces the payment. Going through
    /// the property also refreshes the payment rows.
    /// </summary>
    private void EditPagamento()
    {
      if (Entity == null)
      {
        return;
      }
      var res = DialogHelper.Pagamento(Entity);
      if (res != null && res.Result && res.Pagamento != null)
      {
        this.Pagamento = res.Pagamento;
      }
    }

    /// <summary>
    /// Appends the picked movements as they come from the picker, without fetching them or merging
    /// their items as Referenciar does. The entity's list is created when it doesn't exist yet,
    /// then the displayed list is rebuilt from it.
    /// </summary>
    private void AddReferenciado()
    {

      var movs = DialogHelper.SelectMovimento(Session);

      if (movs != null)
      {
        foreach (var item in movs)
        {
          if (Entity.Referenciados == null)
          {
            Entity.Referenciados = new List<MovimentoDTO>();
          }
          Entity.Referenciados.Add(item);
        }

        var referenciados = new ObservableCollection<MovimentoDTO>();

        foreach (var item in Entity?.Referenciados ?? new List<MovimentoDTO>())
        {
          referenciados.Add(item);
        }

        this.Referenciados = referenciados;
        this.Referenciados?.FillItems();
      }

    }

    /// <summary>
    /// After confirmation the movement is removed from both the entity's list and the displayed
    /// one. The displayed list is re-padded whether or not the user confirmed.
    /// </summary>
    private void RemoverReferenciado(MovimentoDTO referenciado)
    {

      if (referenciado == null)
      {
        return;
      }


      if (DialogHelper.YesOrNo("Deseja realmente remover o movimento referenciado?"))
      {
        Entity?.Referenciados?.Remove(referenciado);
        Referenciados?.Remove(referenciado);
      }

      Referenciados?.FillItems();

    }

    /// <summary>
    /// Resets the import flag for each load. For an existing fiscal movement it loads the series
    /// and finds the one matching the stored series. Without an operation it prepares a new
    /// movement and asks for an operation; declining the search sends a go-back message to leave
    /// the form.
    /// </summary>
    protected override async void Loaded()
    {

      _imported = false;

      if(Entity?.MovimentoFiscal != null)
      {
        Fiscal = true;
        await LoadSeriesDocumentoFiscal();
        serieDocumentoFiscal = this.SeriesDocumentoFiscal?.Where(x => x.Serie == Entity.MovimentoFiscal.Serie).FirstOrDefault();
        RaisePropertyChanged(nameof(SerieDocumentoFiscal));
      }

      if (NaturezaOperacao == null)
      {
        Title = "Novo Cadastro";
        // Clearing the counterpart also runs ConfigurarFiscal, which returns at once because no
        // operation is set yet.
        EmitenteDestinatario = null;
        DataEmissao = DateTime.Now;
        DataMovimento = DateTime.Now;
        // Assigning through the property runs SetNaturezaOperacao for the chosen operation.
        NaturezaOperacao = DialogHelper.Search<NaturezaOperacaoDTO>(Session);

        if (NaturezaOperacao == null)
        {
          WeakReferenceMessenger.Default.Send(new Messages.GoBackMsg());
        }

      }
      else
      {
        Title = Entity?.CodigoStr;
      }

      Referenciados = new ObservableCollection<MovimentoDTO>(Entity?.Referenciados ?? new List<MovimentoDTO>());
      Referenciados?.FillItems();

      this.Inserting = Entity?.IsNew ?? false;

      // For an existing movement the operation was never assigned through the property, so its
      // flags are set here.
      if (!this.Inserting)
      {
        SetNaturezaOperacao();
      }

    }

    /// <summary>
    /// async void: the awaited service lookup finishes after the caller returns. Items are rebuilt
    /// from the entity and padded. HasServicoOrigem is true only for a non-null, non-empty
    /// IdServico, and only then is the origin service fetched.
    /// </summary>
    protected override async void SetEntity()
    {
      base.SetEntity();

      if(this.Entity != null)
      {
        var items = new ObservableCollection<ItemMovimentoDTO>();
        foreach (var item in (this.Entity?.Itens ?? new List<ItemMovimentoDTO>()))
        {
          items.Add(item);
        }
        this.Items = items;

        this.Items?.FillItems();

        HasServicoOrigem = this.Entity?.IdServico != null && this.Entity?.IdServico != Guid.Empty;

        if(Entity?.IsNew ?? false)
        {
          Entity.Empresa = Session.Empresa;
        }

        if(Entity != null && HasServicoOrigem && (Entity.IdServico != null && Entity.IdServico != System.Guid.Empty))
        {
          var res = await ApiHandler.ServicoController().Get(Entity.IdServico.Value);

          if (res.ProccessResult(this))
          {
            ServicoOrigem = res.Value;
          }
        }

        if (Inserting)
        {
          DataEmissao = DateTime.Today;
          DataMovimento = DateTime.Today;
        }

        // These properties are computed from Entity, so they are raised by hand after the entity
        // changes.
        RaisePropertyChanged(nameof(HasPagamento));
        RaisePropertyChanged(nameof(ItensPagamento));
        RaisePropertyChanged(nameof(Cancelado));

      }

    }

    /// <summary>
    /// Public entry point for running the protected SetEntity from outside the class.
    /// </summary>
    public void SetEntityFromThirdParty()
    {
      SetEntity();
    }

    /// <summary>
    /// Copies the operation's flags onto the form. A null NaturezaMovimento becomes the enum's
    /// default value. For a new movement, the session company is set as issuer or as receiver
    /// depending on EmpresaEmitente.
    /// </summary>
    private async void SetNaturezaOperacao()
    {

      if (NaturezaOperacao == null)
      {
        return;
      }

      this.NaturezaMovimento = NaturezaOperacao.NaturezaMovimento.GetValueOrDefault();

      this.EmpresaEmitente = NaturezaOperacao.EmpresaEmitente;

      this.Fiscal = NaturezaOperacao.OperacaoFiscal;

      if (Inserting)
      {
        if (this.EmpresaEmitente)
        {
          this.Entity.Emitente = Session.Empresa?.GetPessoaDTO();
        }
        else
        {
          this.Entity.Destinatario = Session.Empresa?.GetPessoaDTO();
        }
      }

      if (NaturezaOperacao.EmitenteDestinatario != null)
      {
        // Maps the operation's counterpart kind to the DTO type exposed through
        // TypeEmitenteDestinatario.
        switch (NaturezaOperacao.EmitenteDestinatario)
        {
          case TipoEntidade.Cliente:
            TypeEmitenteDestinatario = typeof(ClienteDTO);
            break;
          case TipoEntidade.Empresa:
            TypeEmitenteDestinatario = typeof(EmpresaDTO);
            break;
          case TipoEntidade.Fornecedor:
            TypeEmitenteDestinatario = typeof(FornecedorDTO);
            break;
          case TipoEntidade.Funcionario:
            TypeEmitenteDestinatario = typeof(FuncionarioDTO);
            break;
          case TipoEntidade.Socio:
            TypeEmitenteDestinatario = typeof(SocioDTO);
            break;
        }
      }

      if (NaturezaOperacao.OperacaoFiscal)
      {
        if (Entity?.IsNew ?? false)
        {
          // Series are loaded here only for new fiscal movements; existing ones get them in
          // Loaded.
          await LoadSeriesDocumentoFiscal();
        }
      }

      this.RaisePropertyChanged(nameof(HasPagamento));

      // This follows the awaited series load, so ConfigurarFiscal below can pick the first series
      // from a filled list.
      if ((Entity?.IsNew ?? false) && Fiscal)
      {
        ConfigurarFiscal();
      }

    }

    #region Controller

    /// <summary>
    /// Replaces any existing fiscal data with a new one. It is called again whenever the
    /// counterpart changes, and then recomputes each item's taxes and the totals.
    /// </summary>
    private async void ConfigurarFiscal()
    {

      if (Entity == null || NaturezaOperacao == null)
      {
        return;
      }

      this.Entity.MovimentoFiscal = new MovimentoFiscalDTO();

      // Going through the property fills the series, series id and number. For example, a last
      // number of 57 gives Numero "58".
      if (this.SeriesDocumentoFiscal?.Count > 0)
      {
        SerieDocumentoFiscal = this.SeriesDocumentoFiscal[0];
      }

      // Going through the property creates the transport data and sets the default freight mode.
      ModalidadeFrete = Dominio.Enumerations.ModalidadeFrete.ConformeDestinatario.GetDescriptionFromEnum();

      if (NaturezaOperacao.EmpresaEmitente)
      {
        // The configuration is fetched from the server on each call, while Save uses the copy held
        // in the session. When the company is not the issuer, only the empty fiscal data, series
        // and freight mode are set.
        var res = await ApiHandler.ConfiguracaoNfeController().GetByEmpresa();

        var configuracaoNfe = res.Value;

        if (configuracaoNfe != null)
        {
          Entity.MovimentoFiscal.ConfigurarFiscal(NaturezaOperacao, configuracaoNfe, Session.Empresa, EmitenteDestinatario);

          if(Entity.Itens != null && Entity.Itens.Count > 0)
          {
            // Each item's tax data is rebuilt from its product's fiscal setup, the operation, a
            // tax regime and whether the movement is interstate. The item list is then rebuilt and
            // totals recomputed.
            Entity.Itens.ForEach(x => x.SetItemMovimentoFiscal(x.Produto?.ConfiguracaoFiscal, NaturezaOperacao, NaturezaOperacao.EmpresaEmitente ? Session.Empresa?.CodigoRegimeTributario : EmitenteDestinatario?.CodigoRegimeTributario, Entity.OperacaoInterestadual()));
            var itens = new ObservableCollection<ItemMovimentoDTO>();
            foreach (var item in Entity.Itens)
            {
              itens.Add(item);
            }
            Items = itens;
            Items?.FillItems();
            UpdateTotais();
          }

        }
        else
        {
          Notification("Configuração da NF-e não definida", Messages.NotificationMsg.NotificationType.Error);
        }
      }

    }

    /// <summary>
    /// Replaces the collection with a new one, then fills it from an unfiltered search. A missing
    /// result or item list leaves it empty.
    /// </summary>
    private async Task LoadSeriesDocumentoFiscal()
    {
      this.SeriesDocumentoFiscal = new ObservableCollection<SerieDocumentoFiscalDTO>();
      foreach (var item in (await ApiHandler.SerieDocumentoFiscalController().Search(new SearchInfo())).Value?.Items ?? new List<SerieDocumentoFiscalDTO>())
      {
        this.SeriesDocumentoFiscal.Add(item);
      }
    }

    #endregion

    /// <summary>
    /// The entity spreads its header values over the items, then the displayed items and totals are
    /// rebuilt. The discount, expense, freight and surcharge setters call this.
    /// </summary>
    private void RatearValores()
    {
      Entity?.RatearValores();
      var items = new ObservableCollection<ItemMovimentoDTO>();
      foreach (var item in (Entity?.Itens ?? new List<ItemMovimentoDTO>()))
      {
        items.Add(item);
      }
      Items = items;
      Items?.FillItems();
      UpdateTotais();
    }

    #region Propriedade

    /// <summary>
    /// The setter needs a non-null Entity, and it reruns SetNaturezaOperacao on each assignment.
    /// </summary>
    public NaturezaOperacaoDTO NaturezaOperacao
    {
      get { return this.Entity?.NaturezaOperacao; }
      set
      {
        this.Entity.NaturezaOperacao = value;
        RaisePropertyChanged(nameof(NaturezaOperacao));
        SetNaturezaOperacao();
      }
    }

    public PessoaDTO EmitenteDestinatario
    {
      get { return this.Entity?.EmitenteDestinatario; }
      // ConfigurarFiscal is async void, so the raises below run before the fiscal setup that
      // follows its first await has finished.
      set
      {
        this.Entity.EmitenteDestinatario = value != null ? value.GetPessoaDTO() : null;
        this.ConfigurarFiscal();
        RaisePropertyChanged(nameof(EmitenteDestinatario));
        RaisePropertyChanged(nameof(HasPagamento));
      }
    }

    public Type TypeEmitenteDestinatario
    {
      get { return this.typeEmitenteDestinatario; }
      set
      {
        this.typeEmitenteDestinatario = value;
        RaisePropertyChanged(nameof(TypeEmitenteDestinatario));
      }
    }

    public NaturezaMovimento NaturezaMovimento
    {
      // Without an entity this reads as the enum's zero value.
      get { return this.Entity?.NaturezaMovimento ?? 0; }
      set
      {
        this.Entity.NaturezaMovimento = value;
        RaisePropertyChanged(nameof(NaturezaMovimento));
      }
    }

    public DateTime? DataEmissao
    {
      get { return this.Entity?.DataEmissao; }
      set
      {
        this.Entity.DataEmissao = value;
        RaisePropertyChanged(nameof(DataEmissao));
      }
    }

    public DateTime? DataMovimento
    {
      get { return this.Entity?.DataMovimento; }
      set
      {
        this.Entity.DataMovimento = value;
        RaisePropertyChanged(nameof(DataMovimento));
      }
    }

    public FuncionarioDTO Funcionario
    {
      get { return this.Entity?.Funcionario; }
      set
      {
        this.Entity.Funcionario = value;
        RaisePropertyChanged(nameof(Funcionario));
      }
    }

    public ObservableCollection<SerieDocumentoFiscalDTO> SeriesDocumentoFiscal
    {
      get { return this.seriesDocumentoFiscal; }
      set
      {
        this.seriesDocumentoFiscal = value;
        RaisePropertyChanged(nameof(SeriesDocumentoFiscal));
      }
    }

    public SerieDocumentoFiscalDTO SerieDocumentoFiscal
    {
      get { return this.serieDocumentoFiscal; }
      set
      {
        this.serieDocumentoFiscal = value;
        // A null value only clears the field and leaves the entity untouched. The number is filled
        // only for new movements or when it is blank, so an existing number is kept.
        if (value != null)
        {
          if (this.Entity?.MovimentoFiscal != null)
          {
            this.Entity.MovimentoFiscal.Serie = value.Serie;
            this.Entity.MovimentoFiscal.SerieId = value.Id;
            if (Entity.IsNew || string.IsNullOrWhiteSpace(this.Numero))
            {
              this.Numero = (value.UltimoNumero + 1).ToString();
            }
          }
        }
        RaisePropertyChanged(nameof(SerieDocumentoFiscal));
      }
    }

    public string Numero
    {
      get { return this.Entity?.Numero; }
      set
      {
        this.Entity.Numero = value;
        RaisePropertyChanged(nameof(Numero));
      }
    }

    public string Chave
    {
      // Setting it is ignored when there is no NF-e, but the change is still raised.
      get { return this.Entity?.MovimentoFiscal?.Nfe?.Chave; }
      set
      {
        if (Entity?.MovimentoFiscal?.Nfe != null)
        {
          Entity.MovimentoFiscal.Nfe.Chave = value;
        }
        RaisePropertyChanged(nameof(Chave));
      }
    }

    public bool EmpresaEmitente
    {
      get { return this.empresaEmitente; }
      set
      {
        this.empresaEmitente = value;
        RaisePropertyChanged(nameof(EmpresaEmitente));
      }
    }

    public bool Fiscal
    {
      get { return this.fiscal; }
      set
      {
        this.fiscal = value;
        RaisePropertyChanged(nameof(Fiscal));
      }
    }

    public ObservableCollection<ItemMovimentoDTO> Items
    {
      get { return this.items; }
      set
      {
        this.items = value;
        RaisePropertyChanged(nameof(Items));
      }
    }

    public ItemMovimentoDTO SelectedItem
    {
      // Reads the selection from the items' IsSelected flags rather than from a stored field.
      get { return this.Items?.Where(x => x.IsSelected).FirstOrDefault(); }
      set
      {
        this.Items?.Where(x => x.IsSelected).FirstOrDefault();
        RaisePropertyChanged(nameof(SelectedItem));
      }
    }

    /// <summary>
    /// Subtotal and total setters do not redistribute values, unlike discount, expenses, freight
    /// and surcharge.
    /// </summary>
    public decimal ValorSubTotal
    {
      get { return this.Entity?.ValorSubTotal ?? 0; }
      set
      {
        this.Entity.ValorSubTotal = value;
        RaisePropertyChanged(nameof(ValorSubTotal));
      }
    }

    public decimal ValorTotal
    {
      get { return Entity?.ValorTotal ?? 0; }
      set
      {
        Entity.ValorTotal = value;
        RaisePropertyChanged(nameof(ValorTotal));
      }
    }

    public decimal ValorDesconto
    {
      get { return this.Entity?.ValorDesconto ?? 0; }
      set
      {
        this.Entity.ValorDesconto = value;
        RaisePropertyChanged(nameof(ValorDesconto));
        // RatearValores also ends in UpdateTotais, so every total is re-raised after this one.
        RatearValores();
      }
    }

    public decimal ValorDespesas
    {
      get { return this.Entity?.ValorDespesas ?? 0; }
      set
      {
        this.Entity.ValorDespesas = value;
        RaisePropertyChanged(nameof(ValorDespesas));
        RatearValores();
      }
    }

    public decimal ValorFrete
    {
      get { return this.Entity?.ValorFrete ?? 0; }
      set
      {
        this.Entity.ValorFrete = value;
        RaisePropertyChanged(nameof(ValorFrete));
        RatearValores();
      }
    }

    public decimal ValorAcrescimo
    {
      get { return this.Entity?.ValorAcrescimo ?? 0; }
      set
      {
        this.Entity.ValorAcrescimo = value;
        RaisePropertyChanged(nameof(ValorAcrescimo));
        RatearValores();
      }
    }

    /// <summary>
    /// The fiscal totals are read-only and read 0 when any part of the chain is missing.
    /// UpdateTotais raises them.
    /// </summary>
    public decimal BaseCalculoIcms
    {
      get { return Entity?.MovimentoFiscal?.ICMSTotal?.BaseCalculo ?? 0; }
    }

    public decimal ValorIcms
    {
      get { return Entity?.MovimentoFiscal?.ICMSTotal?.Valor ?? 0; }
    }

    public decimal BaseCalculoIcmsSubs
    {
      get { return Entity?.MovimentoFiscal?.ICMSTotal?.BaseCalculoSubstituido ?? 0; }
    }

    public decimal ValorIcmsSubs
    {
      get { return Entity?.MovimentoFiscal?.ICMSTotal?.ValorSubstituido ?? 0; }
    }

    public decimal BaseCalculoIpi
    {
      get { return Entity?.MovimentoFiscal?.IPITotal?.BaseCalculo ?? 0; }
    }

    public decimal ValorIpi
    {
      get { return Entity?.MovimentoFiscal?.IPITotal?.Valor ?? 0; }
    }

    public decimal BaseCalculoPis
    {
      get { return Entity?.MovimentoFiscal?.PISTotal?.BaseCalculo ?? 0; }
    }

    public decimal ValorPis
    {
      get { return Entity?.MovimentoFiscal?.PISTotal?.Valor ?? 0; }
    }

    public decimal BaseCalculoCofins
    {
      get { return Entity?.MovimentoFiscal?.COFINSTotal?.BaseCalculo ?? 0; }
    }

    public decimal ValorCofins
    {
      get { return Entity?.MovimentoFiscal?.COFINSTotal?.Valor ?? 0; }
    }

    public bool HasServicoOrigem
    {
      get { return this.hasServicoOrigem; }
      set
      {
        this.hasServicoOrigem = value;
        RaisePropertyChanged(nameof(HasServicoOrigem));
      }
    }

    public ServicoDTO ServicoOrigem
    {
      get { return this.servicoOrigem; }
      set
      {
        this.servicoOrigem = value;
        RaisePropertyChanged(nameof(ServicoOrigem));
      }
    }

    public bool IsInvalid
    {
      get => this.isInvalid;
      set { this.isInvalid = value; RaisePropertyChanged(nameof(IsInvalid)); }
    }

    public ObservableCollection<string> Errors
    {
      get => this.erros;
      set { this.erros = value; RaisePropertyChanged(nameof(Errors)); }
    }

    public string MovimentoInvalid
    {
      get => this.movimentoInvalid;
      set { this.movimentoInvalid = value; RaisePropertyChanged(nameof(MovimentoInvalid)); }
    }

    public List<string> ListaModalidadeFrete { get; set; }

    public string ModalidadeFrete
    {
      // Shown as the enum's description, and the setter converts the description back into the
      // enum.
      get { return Entity?.MovimentoFiscal?.Transporte?.ModalidadeFrete.GetDescriptionFromEnum(); }
      set
      {
        // Without fiscal data the value is dropped. Otherwise the transport record is created on
        // first use, as the Transportadora, Placa, Uf and RNTC setters also do.
        if (Entity?.MovimentoFiscal != null)
        {
          if (Entity.MovimentoFiscal.Transporte == null)
          {
            Entity.MovimentoFiscal.Transporte = new TransporteDTO();
          }
          Entity.MovimentoFiscal.Transporte.ModalidadeFrete = value.GetEnumFromDescription<ModalidadeFrete>();
        }
        RaisePropertyChanged(nameof(ModalidadeFrete));
      }
    }

    public FornecedorDTO Transportadora
    {
      get { return Entity?.MovimentoFiscal?.Transporte?.Fornecedor; }
      set
      {
        if (Entity?.MovimentoFiscal != null)
        {
          if (Entity.MovimentoFiscal.Transporte == null)
          {
            Entity.MovimentoFiscal.Transporte = new TransporteDTO();
          }
          Entity.MovimentoFiscal.Transporte.Fornecedor = value;
        }
        RaisePropertyChanged(nameof(Transportadora));
      }
    }

    public string Placa
    {
      get { return Entity?.MovimentoFiscal?.Transporte?.Placa; }
      set
      {
        if (Entity?.MovimentoFiscal != null)
        {
          if (Entity.MovimentoFiscal.Transporte == null)
          {
            Entity.MovimentoFiscal.Transporte = new TransporteDTO();
          }
          Entity.MovimentoFiscal.Transporte.Placa = value;
        }
        RaisePropertyChanged(nameof(Placa));
      }
    }

    public List<string> Ufs
    {
      get => this.ufs;
      set { this.ufs = value; RaisePropertyChanged(nameof(Ufs)); }
    }

    public string Uf
    {
      get { return Entity?.MovimentoFiscal?.Transporte?.Uf; }
      set
      {
        if (Entity?.MovimentoFiscal != null)
        {
          if (Entity.MovimentoFiscal.Transporte == null)
          {
            Entity.MovimentoFiscal.Transporte = new TransporteDTO();
          }
          Entity.MovimentoFiscal.Transporte.Uf = value;
        }
        RaisePropertyChanged(nameof(Uf));
      }
    }

    public string RNTC
    {
      get { return Entity?.MovimentoFiscal?.Transporte?.RNTC; }
      set
      {
        if (Entity?.MovimentoFiscal != null)
        {
          if (Entity.MovimentoFiscal.Transporte == null)
          {
            Entity.MovimentoFiscal.Transporte = new TransporteDTO();
          }
          Entity.MovimentoFiscal.Transporte.RNTC = value;
        }
        RaisePropertyChanged(nameof(RNTC));
      }
    }

    public bool HasPagamento
    {
      // True only when the operation allows payment and a counterpart is chosen. Since it is
      // computed, the places that change either input raise it.
      get { return (this.NaturezaOperacao?.Pagamento ?? false) && this.EmitenteDestinatario != null; }
    }

    public PagamentoDTO Pagamento
    {
      get { return this.Entity?.Pagamento; }
      set
      {
        this.Entity.Pagamento = value;
        RaisePropertyChanged(nameof(Pagamento));
        RaisePropertyChanged(nameof(ItensPagamento));
      }
    }

    public List<ItemPagamentoDTO> ItensPagamento
    {
      get
      {
        // ToList builds a new list, so the padding added here never touches Pagamento.Itens. Each
        // read returns a new list.
        var itens = this.Pagamento?.Itens?.ToList() ?? new List<ItemPagamentoDTO>();
        itens.FillItems(7);
        return itens;
      }
    }

    public bool Cancelado
    {
      get { return this.Entity?.Cancelado ?? false; }
      set
      {
        Entity.Cancelado = value;
        RaisePropertyChanged(nameof(Cancelado));
      }
    }

    public string Observacao
    {
      get { return this.Entity?.Observacao; }
      set
      {
        this.Entity.Observacao = value;
        RaisePropertyChanged(nameof(Observacao));
      }
    }

    public string ObservacaoFiscal
    {
      get { return this.Entity?.MovimentoFiscal?.ObservacaoMovimento?.Fiscal; }
      set
      {
        // Unlike the transport fields, the observation record is never created here; without it
        // the value is dropped.
        if (this.Entity?.MovimentoFiscal?.ObservacaoMovimento != null)
        {
          this.Entity.MovimentoFiscal.ObservacaoMovimento.Fiscal = value;
        }
        RaisePropertyChanged(nameof(ObservacaoFiscal));
      }
    }

    public string ObservacaoComplementar
    {
      get { return this.Entity?.MovimentoFiscal?.ObservacaoMovimento?.Complementar; }
      set
      {
        if (this.Entity?.MovimentoFiscal?.ObservacaoMovimento != null)
        {
          this.Entity.MovimentoFiscal.ObservacaoMovimento.Complementar = value;
        }
        RaisePropertyChanged(nameof(ObservacaoComplementar));
      }
    }

    public ObservableCollection<MovimentoDTO> Referenciados
    {
      get { return this.referenciados; }
      set
      {
        this.referenciados = value;
        RaisePropertyChanged(nameof(Referenciados));
      }
    }

    #endregion

  }
}
