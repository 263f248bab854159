/*
 * A view model for creating, editing, cloning and cancelling a financial entry, built on
 * CadastroBaseViewModel, which holds Entity and the base save. An entry can be linked to an
 * origin: a transfer, a bill payment item (ItemBaixa) or a bill (Titulo). HasOrigem, TypeOrigem
 * and Origem describe that link, OpenOrigem shows it in a dialog, and Cancelar sends the
 * cancellation to the API controller that owns the origin. Validate blocks changes to linked
 * existing entries for ordinary users and then requires a date, a type and a wallet or account.
 * Save detaches the links before delegating to the base save.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Pix.Model;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System.Net.Http;
using System.Windows;

namespace Single.ViewModel
{
    public class LancamentoFinanceiroViewModel : CadastroBaseViewModel<LancamentoFinanceiroDTO>
    {
        private bool hasOrigem;
        private Type typeOrigem;

        /// <summary>
        /// The type lookup filter only offers active entry types whose OperacaoComTitulo is false.
        /// </summary>
        public LancamentoFinanceiroViewModel(ISessionService session) : base(session)
        {
            CancelarCommand = new RelayCommand(Cancelar);
            OpenOrigemCommand = new RelayCommand(OpenOrigem);
            SearchTipoLancamentoFinanceiroInfo = new SearchTipoLancamentoFinanceiroInfo
            {
                Status = SearchEntityStatus.Ativo,
                OperacaoComTitulo = false,
            };
        }

        /// <summary>
        /// A transfer may come with only one side filled; the missing origin or destination is set
        /// to this entry so Origem can print both ends. HasOrigem becomes true when any of the
        /// three links exists.
        /// </summary>
        protected override void SetEntity()
        {
            base.SetEntity();

            if (Entity?.Transferencia != null)
            {
                Entity.Transferencia.LancamentoFinanceiroDestino ??= Entity;
                Entity.Transferencia.LancamentoFinanceiroOrigem ??= Entity;
            }

            HasOrigem = Entity != null && (Entity.Transferencia != null || Entity.ItemBaixa != null || Entity.Titulo != null);
        }

        public RelayCommand OpenOrigemCommand { get; set; }
        public RelayCommand CancelarCommand { get; set; }

        /// <summary>
        /// New entries get the "Novo Cadastro" title and insert mode; existing ones show their code
        /// as the title.
        /// </summary>
        protected override void Loaded()
        {
            if (Entity?.IsNew == true)
            {
                Title = "Novo Cadastro";
            }
            else
            {
                Title = Entity?.CodigoStr;
            }

            Inserting = Entity?.IsNew == true;
        }

        /// <summary>
        /// The copy must be a standalone entry, so all three origin links are removed and the
        /// HasOrigem binding is refreshed.
        /// </summary>
        protected override void Clone()
        {
            base.Clone();

            Entity.Transferencia = null;
            Entity.ItemBaixa = null;
            Entity.Titulo = null;

            RaisePropertyChanged(nameof(HasOrigem));
        }


        #region Properties

        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiro
        {
            get { return Entity.TipoLancamentoFinanceiro; }
            set
            {
                Entity.TipoLancamentoFinanceiro = value;
                RaisePropertyChanged();
            }
        }

        public CarteiraDTO Carteira
        {
            get { return Entity.Carteira; }
            set
            {
                Entity.Carteira = value;
                RaisePropertyChanged();
            }
        }

        public ContaBancariaDTO ContaBancaria
        {
            get { return Entity.ContaBancaria; }
            set
            {
                Entity.ContaBancaria = value;
                RaisePropertyChanged();
            }
        }

        public DateTime? DataLancamento
        {
            get
            {
                return Entity.DataLancamento;
            }
            set
            {
                Entity.DataLancamento = value;
                RaisePropertyChanged();
            }
        }

        public string Observacoes
        {
            get
            {
                return Entity.Observacoes;
            }
            set
            {
                Entity.Observacoes = value;
                RaisePropertyChanged();
            }
        }

        public decimal Valor
        {
            get
            {
                return Entity.Valor;
            }
            set
            {
                Entity.Valor = value;
                RaisePropertyChanged();
            }
        }

        public bool Cancelado
        {
            get
            {
                return Entity.Cancelado;
            }
            set
            {
                Entity.Cancelado = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// TypeOrigem is only updated when the value is true: TransferenciaDTO for a transfer,
        /// otherwise TituloDTO, which covers both a payment item and a bill. Setting false leaves
        /// the previous type in place.
        /// </summary>
        public bool HasOrigem
        {
            get
            {
                return hasOrigem;
            }
            set
            {
                hasOrigem = value;
                if(value)
                    TypeOrigem = Entity.Transferencia != null ? typeof(TransferenciaDTO) : typeof(TituloDTO);

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Checks the links in the order transfer, payment item, bill and describes the first one
        /// found; an entry with no link gives an empty string.
        /// </summary>
        public string Origem
        {
            get
            {
                if(Entity.Transferencia != null)
                { 
                    return $"Transferência: {Entity.Transferencia.Codigo} / {Entity.Transferencia?.LancamentoFinanceiroOrigem?.CarteiraConta} -> {Entity.Transferencia?.LancamentoFinanceiroDestino?.CarteiraConta}";
                }

                if (Entity.ItemBaixa != null)
                {
                    return $"Título: {Entity.ItemBaixa.ItemTitulo.CodigoTitulo} / {Entity.ItemBaixa.ItemTitulo.NaturezaTitulo.Descricao} / {Entity.ItemBaixa.ItemTitulo.DestinatarioTitulo}";
                }

                if (Entity.Titulo != null)
                {
                    return $"Título: {Entity.Titulo.Codigo} / {Entity.Titulo.Natureza.Descricao} / {Entity.Titulo.Destinatario.Nome}";
                }

                return string.Empty;
            }
        }

        public Type TypeOrigem
        {
            get { return typeOrigem; }
            set
            {
                typeOrigem = value;
                RaisePropertyChanged();
            }
        }

        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoFinanceiroInfo { get; set; }
        #endregion

        #region Validações
        /// <summary>
        /// Checks run in order and stop at the first failure, each reporting its own notification.
        /// </summary>
        protected override bool Validate()
        {
            if(Entity == null) return false;

            if(Entity.IsNew == false)
            {
                // Only super users or support may change a saved entry that came from a transfer
                // or payment. When both links are set, the message names the payment, since it is
                // assigned last.
                if ((Entity.Transferencia != null || Entity.ItemBaixa != null) && Roles.IsSuperUserOrSuporte(UserRole) == false)
                {
                    string msg = "";
                    if (Entity.Transferencia != null) msg = "transferência";

                    if (Entity.ItemBaixa != null) msg = "baixa de título";

                    Notification($"Não é possível modificar este lançamento, pois existe uma {msg} vinculada", NotificationMsg.NotificationType.Error);
                    return false;
                }
            }

            if (DataLancamento == null)
            {
                Notification("Selecione uma data do Lançamento", NotificationMsg.NotificationType.Error);
                return false;
            }
            if (TipoLancamentoFinanceiro == null)
            {
                Notification("Selecione um Tipo de Lançamento", NotificationMsg.NotificationType.Error);
                return false;
            }
            // Requires a wallet or a bank account. The message depends on the type's operation:
            // Credito asks for a wallet, Debito for an account; for any other operation no message
            // is shown but validation still fails.
            if ((Carteira == null && ContaBancaria == null) == true)
            {
                if (TipoLancamentoFinanceiro?.OperacaoFinanceiraCom == (OperacaoFinanceiraCom.Credito))
                {
                    Notification("Selecione uma Carteira", NotificationMsg.NotificationType.Error);
                }
                if (TipoLancamentoFinanceiro?.OperacaoFinanceiraCom == OperacaoFinanceiraCom.Debito)
                {
                    Notification("Selecione uma Conta", NotificationMsg.NotificationType.Error);
                }
                return false;
            }

            return true;
        }


        #endregion

        #region Save

        /// <summary>
        /// SetEntity can make the transfer point back to this entry, so the transfer is dropped and
        /// the payment item's back-reference cleared before the entity is sent.
        /// </summary>
        public override async Task<LancamentoFinanceiroDTO> Save()
        {
            if(Entity?.ItemBaixa != null)
            {
                Entity.ItemBaixa.LancamentoFinanceiro = null;
            }
            if (Entity?.Transferencia != null)
            {
                Entity.Transferencia = null;
            }

            return await base.Save();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The confirmation text warns that a linked transfer or payment is cancelled too. The API
        /// call then goes to the transfer controller, else the payment controller, else this
        /// entry's own controller, so a transfer takes precedence.
        /// </summary>
        private async void Cancelar()
        {
            string msg = "Deseja realmente cancelar o Lançamento?";
            if (Entity.Transferencia != null)
                msg += "\n(A Transferência de origem também será cancelada)";

            if (Entity.ItemBaixa != null)
                msg += "\n(A Baixa do Título de origem também será cancelada)";

            if (DialogHelper.YesOrNo(msg) == false)
                return;

            Result<bool> result;
            if (Entity.Transferencia != null)
            {
                result = await ApiHandler.TransferenciaController().Cancelar(Entity.Transferencia.Id);
            }
            else if (Entity.ItemBaixa != null)
            {
                result = await ApiHandler.BaixaTituloController().Cancelar(Entity.ItemBaixa.Id);
            }

            else
            {
                result = await (this._controller as LancamentoFinanceiroController).Cancelar(Entity.Id);
            }

            // Set locally only when the API accepted the cancellation; a failure is shown.
            if (ProccessResult(result))
                Cancelado = true;
        }

        /// <summary>
        /// The transfer opens straight from the local object, while the bill is always fetched by
        /// id so the dialog gets the current record. When both links are set, the bill's own id
        /// overrides the one taken from the payment item.
        /// </summary>
        private async void OpenOrigem()
        {
            if (Entity.Transferencia != null)
            {
                DialogHelper.CadastroDialog<TransferenciaDTO>(Entity.Transferencia);
            }

            if (Entity.ItemBaixa != null || Entity.Titulo != null)
            {
                Guid idTitulo = Guid.Empty;

                if (Entity.ItemBaixa != null)
                    idTitulo = Entity.ItemBaixa.ItemTitulo.IdTitulo.Value;
                if (Entity.Titulo != null)
                    idTitulo = Entity.Titulo.Id;

                Result<TituloDTO> result = await ApiHandler.TituloController().Get(idTitulo);
                // A failed fetch is reported through ProccessResult and no dialog is opened.
                if (!ProccessResult(result))
                    return;

                DialogHelper.CadastroDialog<TituloDTO>(result.Value);
            }
        }
        #endregion

    }
}
