/*
 * View model for editing a service order (ServicoDTO): its service items, its payment, the other
 * services it references and, when the service nature includes goods, a child MovimentoViewModel
 * that edits the goods movement. SetEntity copies Entity.Itens into the Items grid collection and
 * calls SetNaturezaServico, which builds or drops the child view model. Edits to items or values
 * flow through UpdateTotais or RatearValores, which reattach the child's movement to Entity before
 * recalculating. Save runs Validate, an NF-e edit lock, date syncing, an optional payment dialog
 * and movement preparation, then base.Save. Importar merges other services into this one and sets
 * a flag that Save reads.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio;
using Dominio.DTO;
using Dominio.Extensions;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace Single.ViewModel
{
    public class ServicoViewModel : CadastroBaseViewModel<ServicoDTO>
    {
        /// <summary>
        /// Set to true only after Importar finishes a selection, and reset by Loaded; while true,
        /// Save always opens the payment dialog.
        /// </summary>
        private bool _imported;
        /// <summary>
        /// Backing field for Mercadorias, copied from NaturezaServico.Mercadoria in
        /// SetNaturezaServico.
        /// </summary>
        private bool mercadorias;
        /// <summary>
        /// Grid rows, including Filler placeholder rows added by FillItems; Entity.Itens is rebuilt
        /// from the non-filler rows only.
        /// </summary>
        private ObservableCollection<ItemServicoDTO> items;
        /// <summary>
        /// Display list of referenced services, padded by FillItems(6); Entity.Referenciados holds
        /// the real list.
        /// </summary>
        private ObservableCollection<ServicoDTO> referenciados;
        /// <summary>
        /// Child view model for the goods movement; it exists only while Mercadorias is true and is
        /// recreated on each SetNaturezaServico call.
        /// </summary>
        private MovimentoViewModel movimentoViewModel;
        /// <summary>
        /// Movement chosen by the user to be linked by VincularMovimento.
        /// </summary>
        private MovimentoDTO vinculoMovimento;

        /// <summary>
        /// Only wires commands; entity state is filled later by SetEntity and Loaded.
        /// </summary>
        public ServicoViewModel(Services.ISessionService session) : base(session)
        {
            AddItemCommand = new RelayCommand(AddItem);
            EditItemCommand = new RelayCommand(EditItem);
            RemoveItemCommand = new RelayCommand(RemoveItem);
            SelectItemCommand = new RelayCommand<ItemServicoDTO>(SelectItem);
            SelectItemPagamentoCommand = new RelayCommand<ItemPagamentoDTO>(SelectItemPagamento);
            EditPagamentoCommand = new RelayCommand(EditPagamento);
            CancelarCommand = new RelayCommand(Cancelar);
            ImprimirCommand = new RelayCommand(Imprimir);
            VincularMovimentoCommand = new RelayCommand(VincularMovimento);
            AddReferenciadoCommand = new RelayCommand(AddReferenciado);
            RemoverReferenciadoCommand = new RelayCommand<ServicoDTO>(RemoverReferenciado);
            ImportarCommand = new RelayCommand(Importar);
        }

        #region Commands

        public RelayCommand AddItemCommand { get; set; }
        public RelayCommand EditItemCommand { get; set; }
        public RelayCommand RemoveItemCommand { get; set; }
        public RelayCommand<ItemServicoDTO> SelectItemCommand { get; set; }
        public RelayCommand<ItemPagamentoDTO> SelectItemPagamentoCommand { get; set; }
        public RelayCommand EditPagamentoCommand { get; set; }
        public RelayCommand CancelarCommand { get; set; }
        public RelayCommand ImprimirCommand { get; set; }
        public RelayCommand VincularMovimentoCommand { get; set; }
        public RelayCommand AddReferenciadoCommand { get; set; }
        public RelayCommand<ServicoDTO> RemoverReferenciadoCommand { get; set; }
        public RelayCommand ImportarCommand { get; set; }

        #endregion

        #region Clone

        /// <summary>
        /// After base.Clone, every nested identifier (items, payment, payment items, titles and
        /// title items) is reset to Guid.Empty so the copy carries no ids from the source records.
        /// </summary>
        protected override void Clone()
        {
            base.Clone();

            foreach (var item in Items ?? [])
                item.Id = Guid.Empty;

            if (Pagamento != null)
            {
                Pagamento.Id = Guid.Empty;

                foreach (var item in Pagamento.Itens ?? [])
                {
                    item.Id = Guid.Empty;

                    if (item.Titulo != null)
                    {
                        item.Titulo.Id = Guid.Empty;

                        foreach (var it in item.Titulo.ItemTitulos ?? [])
                            it.Id = Guid.Empty;
                    }
                }
            }

            // The child movement is cloned through its own command, and only when it has an
            // entity.
            if (MovimentoViewModel != null && MovimentoViewModel.Entity != null)
                MovimentoViewModel.CloneCommand?.Execute(null);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens the item dialog with null for a new item; a null result means the dialog was
        /// dismissed and nothing changes.
        /// </summary>
        void AddItem()
        {
            var item = DialogHelper.ItemServico(Session, null);
            if (item != null)
            {
                Items?.Add(item);
                // Fillers are refreshed after the add, and Entity.Itens is then rebuilt from the
                // real rows so the placeholders never reach the entity.
                Items?.FillItems(8);
                // If Items is null, Entity.Itens becomes an empty list.
                Entity.Itens = Items?.Where(x => !x.Filler).ToList() ?? [];

                UpdateTotais();
            }
        }

        /// <summary>
        /// The selected item goes through the dialog, but the SelectedItem setter only raises a
        /// notification, so the row shown comes from the same objects; Refresh redraws the grid and
        /// totals are recomputed even when nothing was selected.
        /// </summary>
        void EditItem()
        {
            if (SelectedItem != null)
                SelectedItem = DialogHelper.ItemServico(Session, SelectedItem);

            CollectionViewSource.GetDefaultView(Items).Refresh();
            UpdateTotais();
        }

        /// <summary>
        /// Same rebuild as AddItem; here a null Items leaves Entity.Itens null instead of empty.
        /// </summary>
        void RemoveItem()
        {
            if (SelectedItem != null)
            {
                Items?.Remove(SelectedItem);
                Items?.FillItems(8);
                Entity.Itens = Items?.Where(x => !x.Filler).ToList();

                UpdateTotais();
            }
        }

        /// <summary>
        /// Links VinculoMovimento to this saved service on the server, stops if ProccessResult
        /// reports failure, then reloads the movement and stores it on Entity.
        /// </summary>
        async void VincularMovimento()
        {
            if (VinculoMovimento != null)
            {
                var vinculo = await (_controller as ApiClient.Controllers.ServicoController).VincularMovimento(new()
                {
                    IdServico = Entity.Id,
                    IdMovimento = VinculoMovimento.Id,
                });
                if (!this.ProccessResult(vinculo))
                    return;

                var movimento = await ApiHandler.MovimentoController().Get(VinculoMovimento.Id);
                // A failed reload leaves Entity.Movimento unchanged even though the link call
                // succeeded.
                if (movimento.IsSuccess)
                    Entity.Movimento = movimento.Value;

                // CanVincular requires Entity.Movimento to be null, so after a successful reload
                // it turns false.
                RaisePropertyChanged("CanVincular");
            }
        }

        /// <summary>
        /// Appends every selected service to Entity.Referenciados, creating the list on first use;
        /// entries already present are not checked for, then the display list is rebuilt and
        /// padded.
        /// </summary>
        void AddReferenciado()
        {
            var servicos = DialogHelper.SelectServico(Session);
            if (servicos != null)
            {
                foreach (var item in servicos)
                {
                    Entity.Referenciados ??= [];
                    Entity.Referenciados.Add(item);
                }

                Referenciados = [.. Entity?.Referenciados ?? []];
                Referenciados?.FillItems(6);
            }
        }

        /// <summary>
        /// Removes from both the entity list and the display list only after confirmation; padding
        /// is redone either way.
        /// </summary>
        void RemoverReferenciado(ServicoDTO referenciado)
        {
            if (referenciado == null)
                return;

            if (DialogHelper.YesOrNo("Deseja realmente remover o serviço referenciado?"))
            {
                Entity.Referenciados?.Remove(referenciado);
                Referenciados?.Remove(referenciado);
            }
            Referenciados?.FillItems(6);
        }

        /// <summary>
        /// Keeps at most one item flagged IsSelected: the previous one is cleared before the new
        /// one is set, and filler rows cannot be selected.
        /// </summary>
        void SelectItem(ItemServicoDTO item)
        {
            if (item == null || item.Filler)
                return;

            var select = Items?.Where(x => x.IsSelected).FirstOrDefault();
            if (select != null)
                select.IsSelected = false;

            item.IsSelected = true;
            RaisePropertyChanged("SelectedItem");
        }

        /// <summary>
        /// Runs when the view loads; a record without a service nature is treated as new and the
        /// user must pick one before going further.
        /// </summary>
        protected override void Loaded()
        {
            _imported = false;

            if (NaturezaServico == null)
            {
                Title = "Novo Cadastro";
                Cliente = null;
                DataServico = DateTime.Now;

                // The property is read again afterwards; if it is still null, GoBackMsg tells
                // listeners to leave this screen.
                SelectEntity<NaturezaServicoDTO>(nameof(NaturezaServico));

                if (NaturezaServico == null)
                    WeakReferenceMessenger.Default.Send(new GoBackMsg());
            }
            else
                Title = Entity?.CodigoStr;

            // The referenced list is rebuilt here because SetEntity does not fill it.
            Referenciados = [.. Entity?.Referenciados ?? []];
            Referenciados?.FillItems(6);

            // Title is finally decided by Entity.IsNew, overriding the titles set above.
            Inserting = Entity?.IsNew ?? false;
            if (Inserting)
                Title = "Novo Cadastro";
            else
                Title = Entity?.CodigoStr;
        }

        #endregion

        #region Pagamento

        /// <summary>
        /// Assigns through the Pagamento property only when the dialog returns Result true with a
        /// payment, so ItensPagamento is also notified.
        /// </summary>
        void EditPagamento()
        {
            if (Entity == null)
                return;

            var result = DialogHelper.Pagamento(Entity);
            if (result != null && result.Result)
            {
                if (result.Pagamento != null)
                    Pagamento = result.Pagamento;
            }
        }

        /// <summary>
        /// Opens the title of the payment item in a registration dialog; filler rows are ignored.
        /// </summary>
        void SelectItemPagamento(ItemPagamentoDTO itemPagamento)
        {
            if (itemPagamento == null || itemPagamento.Filler)
                return;

            DialogHelper.CadastroDialog(itemPagamento.Titulo);
        }

        #endregion

        #region Cancelar

        /// <summary>
        /// After confirmation, cancels on the server and marks the local entity as cancelled only
        /// if ProccessResult accepts the response.
        /// </summary>
        async void Cancelar()
        {
            if (!DialogHelper.YesOrNo("Deseja realmente cancelar o Serviço?"))
                return;

            var result = await (_controller as ApiClient.Controllers.ServicoController).Cancelar(Entity.Id);
            if (this.ProccessResult(result))
                Entity.Cancelar();
        }

        #endregion

        #region Save

        /// <summary>
        /// Returns null without saving when validation fails or the NF-e lock applies; otherwise
        /// prepares the entity and returns base.Save's result.
        /// </summary>
        public override async Task<ServicoDTO> Save()
        {
            if (!Validate())
                return null;

            // An existing service whose movement is issued by the company and whose NF-e has
            // status 100 can be saved only by support or super users.
            if (!Inserting && MovimentoViewModel != null && MovimentoViewModel.NaturezaOperacao != null &&
                MovimentoViewModel.NaturezaOperacao.EmpresaEmitente && MovimentoViewModel.Entity?.MovimentoFiscal?.Nfe?.Status == 100)
            {
                if (!IsSuporte && !IsSuperUser)
                {
                    Notification("Não é possível editar um movimento com uma NF-e vinculada");
                    return null;
                }
            }

            Entity.Empresa = Session.Empresa;

            // Movement dates follow the service date; if the child has no real rows, a saved
            // movement is cancelled on the server and detached. A null Items makes the check null,
            // not false, so nothing is detached.
            if (MovimentoViewModel != null)
            {
                MovimentoViewModel.Entity.DataEmissao = DataServico;
                MovimentoViewModel.Entity.DataMovimento = DataServico;

                if (MovimentoViewModel.Items?.Any(x => !x.Filler) == false)
                {
                    if (!MovimentoViewModel.Entity.IsNew)
                        await ApiClient.ApiHandler.MovimentoController().Cancelar(MovimentoViewModel.Entity.Id);

                    Entity.Movimento = null;
                }
            }

            // && binds tighter than ||, so _imported alone opens the dialog; otherwise it needs
            // automatic billing, a new record and no payment or too little paid, e.g. ValorPago 50
            // against ValorTotal 80.
            if (NaturezaServico?.FaturamentoAutomatico == true && Inserting && (Pagamento == null || Pagamento?.ValorPago < Entity.ValorTotal) || _imported)
            {
                var result = DialogHelper.Pagamento(Entity);
                if (result != null && result.Result)
                {
                    // Sets Entity.Pagamento directly, so the Pagamento and ItensPagamento
                    // properties are not notified.
                    if (result.Pagamento != null)
                        Entity.Pagamento = result.Pagamento;
                }
            }

            // For a new service with goods, the child's movement replaces Entity.Movimento, is
            // dropped if it has no items, and loses its own payment before saving.
            if (Entity.IsNew && Mercadorias && Entity.Movimento != null)
            {
                Entity.Movimento = MovimentoViewModel?.Entity;

                if (Entity.Movimento?.Itens == null || Entity.Movimento?.Itens?.Count == 0)
                    Entity.Movimento = null;

                if (Entity.Movimento != null)
                    Entity.Movimento.Pagamento = null;

                // For a fiscal operation with a series chosen, the server generates the movement
                // number; on failure the user is notified and saving continues without a number.
                if (Entity.Movimento != null && Entity.Movimento.NaturezaOperacao?.OperacaoFiscal == true && MovimentoViewModel?.SerieDocumentoFiscal != null)
                {
                    var result = await ApiHandler.SerieDocumentoFiscalController().GerarMovimento(MovimentoViewModel.SerieDocumentoFiscal.Id);
                    if (result.IsSuccess)
                        Entity.Movimento.Numero = result.Value;
                    else
                        Notification("Erro ao gerar o número", message: result.Error.Description);
                }

                SetDestinatarioMovimento();
            }
            else if (!Entity.IsNew && Mercadorias && Entity.Movimento != null)
            {
                SetDestinatarioMovimento();
            }
            return await base.Save();
        }

        /// <summary>
        /// Sets the client as the movement's destinatario and the company as its emitente; does
        /// nothing without an entity or movement.
        /// </summary>
        void SetDestinatarioMovimento()
        {
            if (Entity == null || Entity.Movimento == null)
                return;

            Entity.Movimento.EmitenteDestinatario = Cliente?.GetPessoaDTO();
            Entity.Movimento.Emitente = Entity.Empresa?.GetPessoaDTO();
        }

        #endregion

        #region Print

        /// <summary>
        /// Opens the service order report of type Entidade for the current entity.
        /// </summary>
        void Imprimir()
        {
            DialogHelper.Relatorio(new RelatorioInfo()
            {
                Entidade = Dominio.Enumerations.EntidadeRelatorio.ORDEM_SERVICO,
                Tipo = Dominio.Enumerations.TipoRelatorio.Entidade,
                Entity = Entity
            });
        }
        #endregion

        #region Importar

        /// <summary>
        /// Merges the services picked by the user into this one; exceptions are caught and ignored,
        /// so a failure midway leaves whatever was already merged.
        /// </summary>
        public async void Importar()
        {
            try
            {
                if (Entity != null)
                {
                    Entity.Empresa = Session.Empresa;

                    var servicos = DialogHelper.SelectServico(Session);
                    if (servicos != null)
                    {
                        var movimentos = new List<MovimentoDTO>();
                        foreach (var item in servicos)
                        {
                            // Each service is loaded in full; a failed load is skipped without
                            // notice.
                            var s = await ApiHandler.ServicoController().Get(item.Id);
                            if (s.IsSuccess)
                            {
                                // Movements are collected only when the child view model exists,
                                // so they can be merged into it after the loop.
                                Entity?.Referenciar(s.Value);
                                if (s.Value.Movimento != null && MovimentoViewModel != null)
                                    movimentos.Add(s.Value.Movimento);
                            }
                        }

                        // Grid lists are rebuilt from the entity after merging; cancelled
                        // referenced services stay in Entity.Referenciados but are hidden from the
                        // display list.
                        Items = ([.. Entity?.Itens ?? []]);;
                        Items?.FillItems(8);

                        Referenciados = [.. Entity?.Referenciados?.Where(x => !x.Cancelado) ?? []];;
                        Referenciados?.FillItems(6);

                        if (MovimentoViewModel != null)
                            await MovimentoViewModel.Referenciar(movimentos, false);

                        RaisePropertyChanged("Cliente");
                        RaisePropertyChanged("Funcionario");
                        RaisePropertyChanged("HasPagamento");

                        // Marks the import so Save asks for payment; reset only by Loaded.
                        _imported = true;

                        UpdateTotais();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #region Validate

        /// <summary>
        /// Checks run in order and the first failure shows its notification and returns false.
        /// </summary>
        protected override bool Validate()
        {
            // A client is required unless the nature is a quote; with no nature the comparison
            // with false is false, so no client is required.
            if (NaturezaServico?.Orcamento == false && Cliente == null)
            {
                Notification("Selecione um Cliente");
                return false;
            }

            if (DataServico == null)
            {
                Notification("Informe a Data do Serviço");
                return false;
            }

            // Errors only when both checks yield false; a null list or a missing child yields
            // null, which does not count as empty.
            if (Items?.Any(x => !x.Filler) == false && (MovimentoViewModel?.Items?.Any(x => !x.Filler) == false))
            {
                Notification("Adicione ao menos um item");
                return false;
            }

            if (MovimentoViewModel != null && MovimentoViewModel.Entity != null)
            {
                // Fiscal operations in the child movement require a fiscal series.
                if (MovimentoViewModel.NaturezaOperacao?.OperacaoFiscal == true)
                {
                    if (MovimentoViewModel.SerieDocumentoFiscal == null)
                    {
                        Notification("Série Fiscal não informada");
                        return false;
                    }
                }
            }

            // A fiscal nature with at least one entity item requires a description.
            if (NaturezaServico?.Fiscal == true)
            {
                if (Entity?.Itens?.Count > 0)
                {
                    if (string.IsNullOrWhiteSpace(Descricao))
                    {
                        Notification("Descrição não informada");
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion

        #region SetEntity

        /// <summary>
        /// Rebuilds Items from the entity, then the nature-dependent child view model, then
        /// notifies the derived properties.
        /// </summary>
        protected override void SetEntity()
        {
            base.SetEntity();

            Items = [.. Entity?.Itens ?? []];

            Items?.FillItems(8);

            SetNaturezaServico();
            RaisePropertyChanged("Cancelado");
            RaisePropertyChanged("CanVincular");
            RaisePropertyChanged("HasPagamento");
        }

        #endregion

        #region SetNaturezaServico

        /// <summary>
        /// Each call replaces the child view model, so changing the nature discards unsaved child
        /// edits; with no nature nothing changes.
        /// </summary>
        void SetNaturezaServico()
        {
            if (NaturezaServico == null)
                return;

            Mercadorias = NaturezaServico.Mercadoria;

            RaisePropertyChanged("HasPagamento");

            if (Mercadorias)
            {
                MovimentoViewModel = new MovimentoViewModel(Session);

                // Lets the child call back into this UpdateTotais when its own totals change.
                MovimentoViewModel.DelegateUpdateTotais = UpdateTotais;

                // A service without a movement gets a fresh MovimentoDTO so the goods grid always
                // has an entity to edit.
                if (Entity?.Movimento == null)
                    MovimentoViewModel.SetEntity(new MovimentoDTO());
                else
                    MovimentoViewModel.SetEntity(Entity.Movimento);

                MovimentoViewModel.NaturezaOperacao = NaturezaServico.NaturezaOperacao;
                MovimentoViewModel.SetEntityFromThirdParty();
            }
            else
            {
                MovimentoViewModel = null;
            }
        }

        #endregion

        #region Update Totais

        /// <summary>
        /// Reattaches the child's movement (null without a child) so CalcularTotais includes goods,
        /// then notifies every value property.
        /// </summary>
        void UpdateTotais()
        {
            if (Entity == null)
                return;

            Entity.Movimento = MovimentoViewModel?.Entity;

            Entity.CalcularTotais();

            RaisePropertyChanged("ValorSubTotal");
            RaisePropertyChanged("ValorServicos");
            RaisePropertyChanged("ValorMercadorias");
            RaisePropertyChanged("ValorTotal");
            RaisePropertyChanged("ValorAcrescimo");
            RaisePropertyChanged("ValorDesconto");
            RaisePropertyChanged("ValorDespesas");
        }

        /// <summary>
        /// Calls Entity.RatearValores with the current movement attached, updates the child's
        /// totals, then rebuilds the grid from Entity.Itens so it shows the entity's item list
        /// after the call.
        /// </summary>
        void RatearValores()
        {
            if (Entity == null)
                return;

            Entity.Movimento = MovimentoViewModel?.Entity;

            Entity.RatearValores();

            if (MovimentoViewModel != null && MovimentoViewModel.Entity != null)
                MovimentoViewModel.UpdateTotais();

            Items = [.. Entity.Itens ?? []];
            Items?.FillItems(8);

            UpdateTotais();
        }

        #endregion

        #region Props

        /// <summary>
        /// Setting a nature overwrites Descricao with its default text and rebuilds the child view
        /// model.
        /// </summary>
        public NaturezaServicoDTO NaturezaServico
        {
            get
            {
                return Entity?.NaturezaServico;
            }
            set
            {
                Entity.NaturezaServico = value;

                if (value != null)
                    Descricao = value.TextoPadrao;

                SetNaturezaServico();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set by SetNaturezaServico; Save uses it to decide whether to prepare the movement.
        /// </summary>
        public bool Mercadorias
        {
            get { return mercadorias; }
            set
            {
                mercadorias = value;
                RaisePropertyChanged();
            }
        }

        public ClienteDTO Cliente
        {
            get
            {
                return Entity?.Cliente;
            }
            set
            {
                Entity.Cliente = value;
                RaisePropertyChanged();
                RaisePropertyChanged("HasPagamento");
            }
        }

        public FuncionarioDTO Funcionario
        {
            get
            {
                return Entity?.Funcionario;
            }
            set
            {
                Entity.Funcionario = value;
                RaisePropertyChanged();
            }
        }

        public string Descricao
        {
            get
            {
                return Entity?.Descricao;
            }
            set
            {
                Entity.Descricao = value;
                RaisePropertyChanged();
            }
        }

        public DateTime? DataServico
        {
            get
            {
                return Entity?.DataServico;
            }
            set
            {
                Entity.DataServico = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ItemServicoDTO> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ServicoDTO> Referenciados
        {
            get
            {
                return referenciados;
            }
            set
            {
                referenciados = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Derived from the IsSelected flags; the setter ignores its value and only raises the
        /// notification.
        /// </summary>
        public ItemServicoDTO SelectedItem
        {
            get
            {
                return Items?.Where(x => x.IsSelected).FirstOrDefault();
            }
            set
            {
                var select = Items?.Where(x => x.IsSelected).FirstOrDefault();
                RaisePropertyChanged("SelectedItem");
            }
        }

        public PagamentoDTO Pagamento
        {
            get
            {
                return Entity?.Pagamento;
            }
            set
            {
                Entity.Pagamento = value;
                RaisePropertyChanged();
                RaisePropertyChanged("ItensPagamento");
            }
        }

        /// <summary>
        /// Builds a new list on every read, padded with FillItems(7); changes to it are not written
        /// back to Pagamento.
        /// </summary>
        public List<ItemPagamentoDTO> ItensPagamento
        {
            get
            {
                var result = Pagamento?.Itens?.ToList() ?? [];

                result.FillItems(7);

                return result;
            }
        }

        /// <summary>
        /// True only when the nature requires payment and a client is set, so Cliente's setter also
        /// notifies this.
        /// </summary>
        public bool HasPagamento
        {
            get
            {
                return NaturezaServico?.Pagamento == true && Cliente != null;
            }
        }

        public bool Cancelado
        {
            get
            {
                return Entity?.Cancelado == true;
            }
            set
            {
                Entity.Cancelado = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Services-only value; ValorSubTotal reads the same field plus the child's subtotal, e.g.
        /// 100 in services and 40 in goods give 100 here and 140 there.
        /// </summary>
        public decimal ValorServicos
        {
            get
            {
                return Entity?.ValorSubTotal ?? 0;
            }
            set
            {
                Entity.ValorSubTotal = value;
                RaisePropertyChanged();
            }
        }

        public decimal ValorSubTotal
        {
            get
            {
                return (Entity?.ValorSubTotal ?? 0) + (MovimentoViewModel?.ValorSubTotal ?? 0);
            }
            set
            {
                Entity.ValorSubTotal = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reads the movement total; the setter writes it only when a movement exists.
        /// </summary>
        public decimal ValorMercadorias
        {
            get
            {
                return Entity?.Movimento?.ValorTotal ?? 0;
            }
            set
            {
                if (Entity?.Movimento != null)
                    Entity.Movimento.ValorTotal = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The discount, extra and expense setters all redistribute through RatearValores before
        /// notifying.
        /// </summary>
        public decimal ValorDesconto
        {
            get
            {
                return Entity?.ValorDesconto ?? 0;
            }
            set
            {
                Entity.ValorDesconto = value;
                RatearValores();
                RaisePropertyChanged();
            }
        }

        public decimal ValorAcrescimo
        {
            get
            {
                return Entity.ValorAcrescimo;
            }
            set
            {
                Entity.ValorAcrescimo = value;
                RatearValores();
                RaisePropertyChanged();
            }
        }

        public decimal ValorDespesas
        {
            get
            {
                return Entity?.ValorDespesas ?? 0;
            }
            set
            {
                Entity.ValorDespesas = value;
                RatearValores();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The setter ignores its value; the total is computed by CalcularTotais and only
        /// re-announced here.
        /// </summary>
        public decimal ValorTotal
        {
            get
            {
                return Entity?.ValorTotal ?? 0;
            }
            set
            {
                RaisePropertyChanged();
            }
        }

        public MovimentoViewModel MovimentoViewModel
        {
            get
            {
                return movimentoViewModel;
            }
            set
            {
                movimentoViewModel = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only users with role SuperUser can link, and only on a saved service that has no
        /// movement yet.
        /// </summary>
        public bool CanVincular
        {
            get
            {
                if (Session.Usuario?.Role == "SuperUser")
                    return Entity?.IsNew == false && Entity.Movimento == null;

                return false;
            }
        }

        public MovimentoDTO VinculoMovimento
        {
            get
            {
                return vinculoMovimento;
            }
            set
            {
                vinculoMovimento = value;
                RaisePropertyChanged();
            }
        }

        #endregion
    }
}
