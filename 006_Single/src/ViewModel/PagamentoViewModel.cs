/*
 * Drives a payment screen that collects payment entries against one of three sources: a list of
 * sale items, a movement or a service. One of SetItens, SetMovimento or SetServico chooses the
 * source and clears the others, and the totals getters read whichever source is set. Loaded
 * fetches the payment types and the active cards from the API. Adding a payment is two steps:
 * AddItemPagamento opens a draft in ItemPagamento, then ConfirmAddItemPagamento runs the dialog
 * for its modality and appends the entry. GetEntity builds the final PagamentoDTO, generating
 * titles for new entries.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using Helper;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Model;
using Single.Services;
using System.Collections.ObjectModel;
using System.Linq;

namespace Single.ViewModel
{
    /// <summary>
    /// Modal and AddingItemPagamento drive each other. Setting AddingItemPagamento also sets Modal,
    /// and clearing Modal resets the adding flag and sends a focus message, so closing any dialog
    /// also ends adding mode.
    /// </summary>
    public class PagamentoViewModel : ViewModelBase
    {
        public RelayCommand<TipoPagamentoDTO> AddItemPagamentoCommand { get; set; }

        public RelayCommand ConfirmAddItemPagamentoCommand { get; set; }

        public RelayCommand<ItemPagamentoDTO> RemoverItemPagamentoCommand { get; set; }

        public RelayCommand<ItemPagamentoDTO> DetailsItemPagamentoCommand { get; set; }

        /// <summary>
        /// The payment sources. Only one of _itens, _movimento and _servico is non-null after a Set
        /// call, because each Set method nulls the other two.
        /// </summary>
        private List<ItemVenda> _itens;
        private List<CartaoDTO> _cartoes;
        private MovimentoDTO _movimento;
        private ServicoDTO _servico;
        private PagamentoDTO _pagamento;
        private NaturezaTituloDTO _naturezaTitulo;
        /// <summary>
        /// Amount already paid before this screen; it is added into ValorPago. Every Set method
        /// resets it to 0 and nothing here raises it.
        /// </summary>
        private decimal _pagoAnterior;
        private bool _isOrcamento;

        public PagamentoViewModel(ISessionService session) : base(session)
        {
            AddItemPagamentoCommand = new RelayCommand<TipoPagamentoDTO>(AddItemPagamento);
            ConfirmAddItemPagamentoCommand = new RelayCommand(ConfirmAddItemPagamento);
            RemoverItemPagamentoCommand = new RelayCommand<ItemPagamentoDTO>(RemoverItemPagamento);
            DetailsItemPagamentoCommand = new RelayCommand<ItemPagamentoDTO>(DetailsItemPagamento);
        }
        /// <summary>
        /// FillItems is an extension defined elsewhere. Its argument is 5 when there are at most 8
        /// payment types and 2 otherwise. When TiposPagamento is null the comparison is false, so
        /// it gets 2. Rows flagged Filler are excluded in GetEntity.
        /// </summary>
        private void FillItems()
        {
            ItensPagamento?.FillItems(TiposPagamento?.Count <= 8 ? 5 : 2);
        }

        /// <summary>
        /// Movement and service sources can always be saved. For the item-list source, saving is
        /// blocked while money is still owed, unless it is a quote. Example: total 100 and paid 60
        /// gives APagar 40 and returns false, unless _isOrcamento is true.
        /// </summary>
        public bool CanSave()
        {
            if (_movimento != null)
                return true;

            if (_servico != null)
                return true;

            if (APagar > 0 && !_isOrcamento)
                return false;

            return true;
        }

        /// <summary>
        /// Opens a draft payment of the chosen type, prefilled with the remaining balance. Example:
        /// total 150 with 100 paid gives a draft Valor of 50. Nothing opens when the balance is
        /// already 0.
        /// </summary>
        private void AddItemPagamento(TipoPagamentoDTO tipoPagamento)
        {
            if (tipoPagamento == null)
                return;

            if (APagar == 0)
                return;

            // The type's forms are sorted by Codigo, and the first becomes the draft's default. A
            // type with no forms yields an empty list and a null FormaPagamento, which
            // ConfirmAddItemPagamento then rejects.
            var formasPagamento = new ObservableCollection<FormaPagamentoDTO>();
            foreach (var fp in tipoPagamento.FormasPagamento?.OrderBy(x => x.Codigo).ToList() ?? new List<FormaPagamentoDTO>())
                formasPagamento.Add(fp);
            FormasPagamento = formasPagamento;

            AddingItemPagamento = true;
            ItemPagamento = new ItemPagamentoDTO
            {
                TipoPagamento = tipoPagamento,
                Valor = APagar,
                FormaPagamento = FormasPagamento.FirstOrDefault()
            };
            // ItemPagamento was assigned directly, so the wrapper properties FormaPagamento and
            // Valor must be re-notified for the bound fields to refresh.
            RaisePropertyChanged("FormaPagamento");
            RaisePropertyChanged("Valor");
        }

        /// <summary>
        /// Clearing AddingItemPagamento first also clears Modal through its setter, so the edit
        /// panel closes even if validation below returns early.
        /// </summary>
        public void ConfirmAddItemPagamento()
        {
            AddingItemPagamento = false;
            if (ItemPagamento == null || ItemPagamento.TipoPagamento == null || ItemPagamento.FormaPagamento == null)
                return;
            // ok stays true for modalities that need no dialog. It also stays true for Pix when no
            // Pix configuration exists, because that case runs no dialog.
            bool ok = true;

            if (ItemPagamento.TipoPagamento.ModalidadePagamento == ModalidadePagamento.CarteiraCliente)
            {
                // Wallet payments are bound to the current PDV's wallet.
                ItemPagamento.Carteira = Session.Pdv?.Carteira;
            }
            if (ItemPagamento.TipoPagamento.ModalidadePagamento == ModalidadePagamento.Pix ||
                ItemPagamento.TipoPagamento.ModalidadePagamento == ModalidadePagamento.CartaoDeCredito ||
                ItemPagamento.TipoPagamento.ModalidadePagamento == ModalidadePagamento.CartaoCorporativo)
            {
                Modal = true;
                if (ItemPagamento.TipoPagamento.ModalidadePagamento == ModalidadePagamento.Pix && Session.ConfiguracaoPix != null)
                {
                    ok = AddPix();
                }
                else if (ItemPagamento.TipoPagamento.ModalidadePagamento == ModalidadePagamento.CartaoDeCredito)
                {
                    ok = AddCartao();
                }
                else if (ItemPagamento.TipoPagamento.ModalidadePagamento == ModalidadePagamento.CartaoCorporativo)
                {
                    ok = AddCartaoCorporativo();
                }
            }
            // Parcels are generated for every modality except credit card, and this happens before
            // the ok check. Credit card entries get their details from the card dialog instead.
            if (ItemPagamento.TipoPagamento.ModalidadePagamento != ModalidadePagamento.CartaoDeCredito)
            {
                ItemPagamento.GerarParcelas();
            }
            if (!ok)
            {
                Modal = false;
                return;
            }

            // The entry is kept only after its dialog succeeds. Refilling and re-notifying the
            // totals then update ValorPago, APagar and Troco.
            ItensPagamento?.Add(ItemPagamento);
            FillItems();
            CalcularTotais();
            Modal = false;
        }

        /// <summary>
        /// Generates a Pix charge for the entry's value and shows it. The entry counts as paid only
        /// if the dialog returns true, and the configured bank account is recorded only in that
        /// case. Any exception turns into false, so the caller discards the entry.
        /// </summary>
        private bool AddPix()
        {
            try
            {
                if (ItemPagamento == null)
                    return false;

                var pix = PixHelper.GerarPix(ItemPagamento.Valor, Session.ConfiguracaoPix, Session.Empresa);
                if (pix == null)
                    return false;

                var added = DialogHelper.Pix(pix, Session.Settings?.Printer, false);
                if (added)
                    ItemPagamento.ContaBancariaPix = Session.ConfiguracaoPix?.ContaBancaria;

                return added;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Lets the user pick a card that matches the entry's card nature and instalment count,
        /// then asks for an authorization code. Cancelling either step, or giving a blank code,
        /// returns false.
        /// </summary>
        private bool AddCartao()
        {
            var validCartoes = GetValidCartoes();
            if (validCartoes.Count == 0)
            {
                DialogHelper.MessageBox("Nenhum cartão com esses parâmetros cadastrado");
                return false;
            }

            try
            {
                if (ItemPagamento == null)
                    return false;

                // The dialog title joins the type and form descriptions with " / ".
                var cartao = DialogHelper.Cartoes(validCartoes, $"{ItemPagamento.TipoPagamento?.Descricao + " / " + ItemPagamento.FormaPagamento?.Descricao}");
                if (cartao == null)
                    return false;

                ItemPagamento.Cartao = cartao;

                ItemPagamento.CodigoAutorizacaoCartao = DialogHelper.Input("Código de Autorização", true);
                if (string.IsNullOrWhiteSpace(ItemPagamento.CodigoAutorizacaoCartao))
                    return false;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The corporate card item is chosen by a search dialog that uses the session. A null
        /// result or any exception returns false.
        /// </summary>
        private bool AddCartaoCorporativo()
        {
            try
            {
                if (ItemPagamento == null)
                    return false;

                var item = DialogHelper.SearchItemCartaoCorporativo(Session);
                if (item == null)
                    return false;
                ItemPagamento.CartaoCorporativo = item;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A card matches when its NaturezaCartao equals the type's and one of its items has the
        /// form's instalment count. For an AVista form, an item with 1 instalment also matches.
        /// Example: a form with 3 parcels accepts cards that have an item with QuantidadeParcelas
        /// 3. With no cards loaded the list is empty.
        /// </summary>
        private List<CartaoDTO> GetValidCartoes()
        {
            return _cartoes?.Where(x => x.NaturezaCartao == ItemPagamento?.TipoPagamento?.NaturezaCartao && x.Itens?.Any(i => (i.QuantidadeParcelas == 1 && ItemPagamento?.FormaPagamento?.CondicaoPagamento == CondicaoPagamento.AVista) || i.QuantidadeParcelas == ItemPagamento?.FormaPagamento?.Parcelas) == true).ToList() ?? new List<CartaoDTO>();
        }

        /// <summary>
        /// Removal needs a yes/no confirmation. Modal is set around the dialog, and the totals are
        /// re-notified only when the user confirms.
        /// </summary>
        private void RemoverItemPagamento(ItemPagamentoDTO itemPagamento)
        {
            if (itemPagamento == null)
                return;

            Modal = true;
            var result = DialogHelper.YesOrNo("Deseja realmente remover este pagamento?");
            Modal = false;

            if (result)
            {
                ItensPagamento?.Remove(itemPagamento);
                FillItems();
                CalcularTotais();
            }
        }

        /// <summary>
        /// Shows read-only details for an entry according to its modality. Receivable, wallet and
        /// unlisted modalities use the title view.
        /// </summary>
        private void DetailsItemPagamento(ItemPagamentoDTO itemPagamento)
        {
            Modal = true;
            try
            {
                switch (itemPagamento?.TipoPagamento?.ModalidadePagamento)
                {
                    case ModalidadePagamento.CartaoDeCredito:
                        DialogHelper.DetailsCartao(itemPagamento, GetValidCartoes());
                        break;
                    case ModalidadePagamento.Receber:
                    case ModalidadePagamento.CarteiraCliente:
                        DialogHelper.DetailsTitulo(itemPagamento, _naturezaTitulo);
                        break;
                    // Pix details regenerate the charge from the entry's current value and reopen
                    // the Pix dialog with its last argument set to true.
                    case ModalidadePagamento.Pix:
                        var pix = PixHelper.GerarPix(itemPagamento.Valor, Session.ConfiguracaoPix, Session.Empresa);
                        if (pix == null)
                            break;
                        DialogHelper.Pix(pix, Session.Settings?.Printer, true);
                        break;
                    default:
                        if (itemPagamento != null)
                            DialogHelper.DetailsTitulo(itemPagamento, _naturezaTitulo);
                        break;
                }
            }
            catch (Exception)
            {

            }
            Modal = false;
        }

        /// <summary>
        /// Runs as async void. Exceptions thrown after an await are not observed by the caller, and
        /// the Set methods can run before the awaits finish.
        /// </summary>
        protected override async void Loaded()
        {
            ItensPagamento ??= new ObservableCollection<ItemPagamentoDTO>();
            // Payment types are requested for the natureza's title type. Receber is the default
            // when no natureza is set.
            var result = await ApiHandler.TipoPagamentoController().GetFull(new GetFullTipoPagamentoInfo { TipoTitulo = _naturezaTitulo?.TipoTitulo ?? TipoTitulo.Receber });
            if (this.ProccessResult(result))
            {
                var tiposPagamento = new ObservableCollection<TipoPagamentoDTO>();
                foreach (var tp in result.Value)
                    tiposPagamento.Add(tp);
                TiposPagamento = tiposPagamento;
            }
            // Cards are loaded only for receivables, or when no natureza is set. Otherwise
            // _cartoes keeps its previous value, which may be null, and GetValidCartoes then
            // returns an empty list.
            if (_naturezaTitulo == null || _naturezaTitulo.TipoTitulo == Dominio.Enumerations.TipoTitulo.Receber)
            {
                var result2 = await ApiHandler.CartaoController().Search(new SearchCartaoInfo { Status = SearchEntityStatus.Ativo });
                if (this.ProccessResult(result2))
                {
                    _cartoes = result2.Value.Items ?? new List<CartaoDTO>();
                }
            }
            FillItems();
        }

        /// <summary>
        /// Uses a sale item list as the source. Prior payments can be passed in, and a copy of that
        /// list seeds ItensPagamento. _pagamento is cleared, so GetEntity creates a fresh
        /// PagamentoDTO.
        /// </summary>
        public void SetItens(List<ItemVenda> itens, bool isOrcamento, NaturezaTituloDTO naturezaTitulo, List<ItemPagamentoDTO> itensPagamento = null)
        {
            _pagamento = null;
            _pagoAnterior = 0;
            _movimento = null;
            _servico = null;
            _itens = itens;
            _isOrcamento = isOrcamento;
            _naturezaTitulo = naturezaTitulo;
            ItensPagamento = new ObservableCollection<ItemPagamentoDTO>(itensPagamento ?? new List<ItemPagamentoDTO>());
            FillItems();
            CalcularTotais();
        }
        /// <summary>
        /// Uses a movement as the source; movimento must be non-null. Its existing Pagamento is
        /// kept in _pagamento, so GetEntity updates that object rather than creating a new one.
        /// </summary>
        public void SetMovimento(MovimentoDTO movimento)
        {
            _pagamento = null;
            _pagoAnterior = 0;
            _itens = null;
            _servico = null;
            _movimento = movimento;
            _isOrcamento = movimento.NaturezaOperacao?.Orcamento ?? false;
            _naturezaTitulo = movimento.NaturezaOperacao?.NaturezaTitulo;
            _pagamento = _movimento.Pagamento;
            var itensPagamento = new ObservableCollection<ItemPagamentoDTO>();
            foreach (var i in _pagamento?.Itens ?? new List<ItemPagamentoDTO>())
                itensPagamento.Add(i);
            ItensPagamento = itensPagamento;
            FillItems();
            CalcularTotais();
        }
        /// <summary>
        /// Same as SetMovimento, but for a service. The quote flag and natureza come from
        /// NaturezaServico, and servico must be non-null.
        /// </summary>
        public void SetServico(ServicoDTO servico)
        {
            _pagamento = null;
            _pagoAnterior = 0;
            _itens = null;
            _movimento = null;
            _servico = servico;
            _isOrcamento = servico.NaturezaServico?.Orcamento ?? false;
            _naturezaTitulo = servico.NaturezaServico?.NaturezaTitulo;
            _pagamento = _servico.Pagamento;
            var itensPagamento = new ObservableCollection<ItemPagamentoDTO>();
            foreach (var i in _pagamento?.Itens ?? new List<ItemPagamentoDTO>())
                itensPagamento.Add(i);
            ItensPagamento = itensPagamento;
            FillItems();
            CalcularTotais();
        }
        /// <summary>
        /// The totals are computed getters with no stored values, so raising change notifications
        /// is enough to refresh them.
        /// </summary>
        private void CalcularTotais()
        {
            RaisePropertyChanged("Acrescimo");
            RaisePropertyChanged("Desconto");
            RaisePropertyChanged("ValorTotal");
            RaisePropertyChanged("ValorPago");
            RaisePropertyChanged("APagar");
            RaisePropertyChanged("Troco");
        }

        /// <summary>
        /// Builds the payment to save from the non-filler entries, reusing the Pagamento loaded
        /// from a movement or service when there is one. Titles are generated only for new entries,
        /// and only when the natureza, the counterparty and the company are all known. Existing
        /// entries are left untouched.
        /// </summary>
        public PagamentoDTO GetEntity()
        {
            _pagamento ??= new PagamentoDTO();
            _pagamento.Itens = ItensPagamento?.Where(x => !x.Filler).ToList();

            if (_movimento != null)
            {
                foreach (var item in _pagamento.Itens ?? new List<ItemPagamentoDTO>())
                {
                    if (_movimento.NaturezaOperacao?.NaturezaTitulo != null && _movimento.EmitenteDestinatario != null && Session.Empresa != null && item.IsNew)
                    {
                        item.GerarTitulo(_movimento.EmitenteDestinatario, Session.Empresa, _movimento.NaturezaOperacao.NaturezaTitulo);
                    }
                }
            }
            if (_servico != null)
            {
                foreach (var item in _pagamento.Itens ?? new List<ItemPagamentoDTO>())
                {
                    if (_servico.NaturezaServico?.NaturezaTitulo != null && _servico.Cliente != null && Session.Empresa != null && item.IsNew)
                    {
                        item.GerarTitulo(_servico.Cliente, Session.Empresa, _servico.NaturezaServico.NaturezaTitulo);
                    }
                }
            }
            return _pagamento;
        }

        private ObservableCollection<TipoPagamentoDTO> tiposPagamento;
        public ObservableCollection<TipoPagamentoDTO> TiposPagamento
        {
            get { return tiposPagamento; }
            set
            {
                tiposPagamento = value;
                RaisePropertyChanged("TiposPagamento");
            }
        }

        private ObservableCollection<FormaPagamentoDTO> formasPagamento;
        public ObservableCollection<FormaPagamentoDTO> FormasPagamento
        {
            get { return formasPagamento; }
            set
            {
                formasPagamento = value;
                RaisePropertyChanged("FormasPagamento");
            }
        }

        /// <summary>
        /// Proxies the draft's form so the view can bind to it. Null values and a missing draft are
        /// ignored.
        /// </summary>
        public FormaPagamentoDTO FormaPagamento
        {
            get { return ItemPagamento?.FormaPagamento; }
            set
            {
                if (ItemPagamento != null && value != null)
                    ItemPagamento.FormaPagamento = value;
                RaisePropertyChanged("FormaPagamento");
            }
        }

        /// <summary>
        /// Turning Modal off also clears the adding flag directly through its field, which avoids
        /// re-entering the AddingItemPagamento setter. It also asks the view to restore focus
        /// through SavePagamentoPdvFocusMsg.
        /// </summary>
        private bool modal;
        public bool Modal
        {
            get { return modal; }
            set
            {
                modal = value;
                if (!value)
                {
                    addingItemPagamento = false;
                    WeakReferenceMessenger.Default.Send(new SavePagamentoPdvFocusMsg());
                }
                RaisePropertyChanged("Modal");
                RaisePropertyChanged("AddingItemPagamento");
            }
        }

        private bool addingItemPagamento;
        public bool AddingItemPagamento
        {
            get { return addingItemPagamento; }
            set
            {
                addingItemPagamento = value;
                Modal = value;
                RaisePropertyChanged("AddingItemPagamento");
            }
        }

        private ObservableCollection<ItemPagamentoDTO> itensPagamento;
        public ObservableCollection<ItemPagamentoDTO> ItensPagamento
        {
            get { return itensPagamento; }
            set
            {
                itensPagamento = value;
                RaisePropertyChanged("ItensPagamento");
            }
        }

        private ItemPagamentoDTO itemPagamento;
        public ItemPagamentoDTO ItemPagamento
        {
            get { return itemPagamento; }
            set
            {
                itemPagamento = value;
                RaisePropertyChanged("ItemPagamento");
            }
        }

        /// <summary>
        /// The setter assumes a draft exists; ItemPagamento must be non-null when the view writes
        /// Valor.
        /// </summary>
        public decimal Valor
        {
            get { return ItemPagamento?.Valor ?? 0; }
            set
            {
                ItemPagamento.Valor = value;
                RaisePropertyChanged("Valor");
            }
        }

        /// <summary>
        /// Surcharge comes from the first source set, in the order items, movement, service, and is
        /// 0 when none is set.
        /// </summary>
        public decimal Acrescimo
        {
            get
            {
                if (_itens != null)
                {
                    return _itens.Sum(x => x.Acrescimo);
                }
                if (_movimento != null)
                {
                    return _movimento.ValorAcrescimo;
                }
                if (_servico != null)
                {
                    return _servico.ValorAcrescimo;
                }
                return 0;
            }
            set
            {
                // Only the item-list source is changed here. RatearValores receives the new
                // surcharge together with the current discount.
                _itens?.RatearValores(value, Desconto);

                RaisePropertyChanged("Acrescimo");
                RaisePropertyChanged("APagar");
                RaisePropertyChanged("Troco");
            }
        }

        public decimal Desconto
        {
            get
            {
                if (_itens != null)
                {
                    return _itens.Sum(x => x.Desconto);
                }
                if (_movimento != null)
                {
                    return _movimento.ValorDesconto;
                }
                if (_servico != null)
                {
                    return _servico.ValorDesconto;
                }
                return 0;
            }
            set
            {
                // The current Acrescimo is read before the discount is applied to the item list.
                // For a movement or service, the new discount is stored and then spread by that
                // object's own RatearValores.
                _itens?.RatearValores(Acrescimo, value);

                if (_movimento != null)
                {
                    _movimento.ValorDesconto = value;
                    _movimento.RatearValores();
                }
                if (_servico != null)
                {
                    _servico.ValorDesconto = value;
                    _servico.RatearValores();
                }

                RaisePropertyChanged("Desconto");
                RaisePropertyChanged("APagar");
                RaisePropertyChanged("Troco");
            }
        }

        /// <summary>
        /// Sums the values of all entries in ItensPagamento and adds _pagoAnterior.
        /// </summary>
        public decimal ValorPago
        {
            get { return (ItensPagamento?.Sum(x => x.Valor) ?? 0) + _pagoAnterior; }
        }

        /// <summary>
        /// Clamped at zero so that overpayment shows up only as change. Example: total 100 and paid
        /// 120 gives APagar 0 and Troco 20.
        /// </summary>
        public decimal APagar
        {
            get
            {
                var apagar = ValorTotal - ValorPago;
                return apagar < 0 ? 0 : apagar;
            }
        }

        /// <summary>
        /// The mirror of APagar: it is positive only when ValorPago exceeds ValorTotal. Example:
        /// total 100 and paid 80 gives Troco 0 and APagar 20.
        /// </summary>
        public decimal Troco
        {
            get
            {
                var troco = ValorPago - ValorTotal;
                return troco > 0 ? troco : 0;
            }
        }

        /// <summary>
        /// Uses the same source priority as Acrescimo and Desconto. For items it sums each item's
        /// ValorTotal, and it is 0 when no source is set.
        /// </summary>
        public decimal ValorTotal
        {
            get
            {
                if (_itens != null)
                {
                    return _itens.Sum(x => x.ValorTotal);
                }
                if (_movimento != null)
                {
                    return _movimento.ValorTotal;
                }
                if (_servico != null)
                {
                    return _servico.ValorTotal;
                }
                return 0;
            }
        }
    }
}
