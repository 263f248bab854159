/*
 * Edit screen for a title-nature record (NaturezaTituloDTO) that exposes each field of the base
 * class's Entity as a bindable property, writing straight through to the DTO and raising change
 * notifications. Enum fields are shown as description strings, filled into lists in the
 * constructor and converted back to enum values in the setters. Loaded sets the title, the
 * Inserting flag and defaults for new records. The title type decides the credit/debit filter of
 * two search objects, so changing it re-notifies those searches. Validate requires the bank and
 * wallet entry types before accepting the record.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Extensions;
using Single.Messages;
using Single.Services;
using System.Collections.Generic;

namespace Single.ViewModel
{
    public class CadastroNaturezaTituloViewModel : CadastroBaseViewModel<NaturezaTituloDTO>
    {
        public CadastroNaturezaTituloViewModel(ISessionService session) : base(session)
        {
            // Both lists hold the enum descriptions, and the string properties below convert
            // through the same descriptions, so a selected list item maps back to its enum value.
            ListaDestinatario = EnumExtensions.GetEnumListDescriptions<TipoEntidade>(typeof(TipoEntidade));
            ListaTipoTitulo = EnumExtensions.GetEnumListDescriptions<TipoTitulo>(typeof(TipoTitulo));
        }


        /// <summary>
        /// Loaded's defaults for a new record index element 0 of each list, so both enums must have
        /// at least one described member.
        /// </summary>
        protected override void Loaded()
        {
            SetTitle();
            Inserting = Entity?.IsNew ?? false;
            // Assigning through the property writes the entity's own value back and raises
            // EmpresaEmitente's change notification for the view.
            EmpresaEmitente = Entity.EmpresaEmitente;
            if (Inserting)
            {
                // A new record starts on the first listed option. The setter stores the matching
                // enum in the entity, so the entity and the view agree.
                Destinatario = ListaDestinatario[0];
                TipoTitulo = ListaTipoTitulo[0];
            }

            // A record marked Padrao sets Inserting to true even when it already exists. A null
            // Padrao counts as false through GetValueOrDefault.
            if (Entity.Padrao.GetValueOrDefault())
                Inserting = true;
        }

        protected override void SetTitle()
        {
            // New records get a fixed caption and existing ones show their description.
            if (Entity?.IsNew ?? false)
            {
                Title = "Novo Cadastro";
                return;
            }
            Title = Entity.Descricao;
        }

        /// <summary>
        /// Only the bank and wallet entry types are required, and interest (Juros) and late fee
        /// (Mora) may stay null. Checks stop at the first failure, so only one message is shown at
        /// a time.
        /// </summary>
        protected override bool Validate()
        {
            if (TipoLancamentoFinanceiroBanco == null)
            {
                Notification("Selectione um Tipo Lançamento para Banco", NotificationMsg.NotificationType.Error);
                return false;
            }

            if (TipoLancamentoFinanceiroCarteira == null)
            {
                Notification("Selectione um Tipo Lançamento para Carteira", NotificationMsg.NotificationType.Error);
                return false;
            }

            return true;
        }

        public string Descricao
        {
            get => Entity?.Descricao;
            set 
            { 
                Entity.Descricao = value; 
                RaisePropertyChanged(nameof(Descricao));
            }
        }

        public bool EmpresaEmitente
        {
            get => Entity.EmpresaEmitente;
            set 
            {
                Entity.EmpresaEmitente = value;
                RaisePropertyChanged(nameof(EmpresaEmitente));
            }
        }

        public bool Transitoria
        {
            get => Entity.Transitoria;
            set 
            {
                Entity.Transitoria = value;
                RaisePropertyChanged(nameof(Transitoria));
            }
        }

        public List<string> ListaTipoTitulo { get; set; }

        public string TipoTitulo
        {
            // Get and set convert between the enum stored on the entity and its description
            // string, the form used by ListaTipoTitulo.
            get => Entity.TipoTitulo.GetDescriptionFromEnum();
            set
            {
                Entity.TipoTitulo = value.GetEnumFromDescription<TipoTitulo>();
                RaisePropertyChanged(nameof(TipoTitulo));
                // Both search filters derive their credit/debit type from TipoTitulo, so they are
                // re-notified for the view to read the new filter.
                RaisePropertyChanged(nameof(SearchTipoLancamentoCarteira));
                RaisePropertyChanged(nameof(SearchTipoLancamentoConta));
            }
        }

        public List<string> ListaDestinatario { get; set; } 

        public string Destinatario
        {
            get => Entity.Entidade.GetDescriptionFromEnum();
            set
            {
                Entity.Entidade = value.GetEnumFromDescription<TipoEntidade>();
                RaisePropertyChanged(nameof(Destinatario));
            }
        }

        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroCarteira
        {
            get => Entity.TipoLancamentoFinanceiroCarteira;
            set
            {
                Entity.TipoLancamentoFinanceiroCarteira = value;
                RaisePropertyChanged(nameof(TipoLancamentoFinanceiroCarteira));
            }
        }

        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroBanco
        {
            get => Entity.TipoLancamentoFinanceiroBanco;
            set
            {
                Entity.TipoLancamentoFinanceiroBanco = value;
                RaisePropertyChanged(nameof(TipoLancamentoFinanceiroBanco));
            }
        }

        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroJuros
        {
            get => Entity.TipoLancamentoFinanceiroJuros;
            set
            {
                Entity.TipoLancamentoFinanceiroJuros = value;
                RaisePropertyChanged(nameof(TipoLancamentoFinanceiroJuros));
            }
        }

        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroMora
        {
            get => Entity.TipoLancamentoFinanceiroMora;
            set
            {
                Entity.TipoLancamentoFinanceiroMora = value;
                RaisePropertyChanged(nameof(TipoLancamentoFinanceiroMora));
            }
        }

        public bool ComBem
        {
            get => Entity.ComBem;
            set 
            { 
                Entity.ComBem = value; 
                RaisePropertyChanged(nameof(ComBem));
            }
        }

        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoConta
        {
            get
            {
                // Receber maps to Credito and any other title type to Debito. When Entity or its
                // TipoTitulo is null the filter has no TipoLancamento.
                TipoLancamento? TipoLancamento = Entity?.TipoTitulo != null ? Entity?.TipoTitulo == Dominio.Enumerations.TipoTitulo.Receber ? Dominio.Enumerations.TipoLancamento.Credito : Dominio.Enumerations.TipoLancamento.Debito : (Dominio.Enumerations.TipoLancamento?)null;

                // Each read builds a new filter for page 1, 50 rows and active entries only,
                // limited to bank-account operations.
                return new SearchTipoLancamentoFinanceiroInfo()
                {
                    Page = 1,
                    Take = 50,
                    Status = SearchEntityStatus.Ativo,
                    OperacaoFinanceiraCom = OperacaoFinanceiraCom.ContaBancaria,
                    TipoLancamento = TipoLancamento
                };
            }
            set
            {
                // The assigned value is discarded. The setter only raises the change notification,
                // and the getter always rebuilds the filter from the entity.
                RaisePropertyChanged(nameof(SearchTipoLancamentoConta));
            }
        }

        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoCarteira
        {
            get
            {
                TipoLancamento? TipoLancamento = Entity?.TipoTitulo != null ? Entity?.TipoTitulo == Dominio.Enumerations.TipoTitulo.Receber ? Dominio.Enumerations.TipoLancamento.Credito : Dominio.Enumerations.TipoLancamento.Debito : (Dominio.Enumerations.TipoLancamento?)null;

                return new SearchTipoLancamentoFinanceiroInfo()
                { 
                    Page = 1,
                    Take = 50,
                    Status = SearchEntityStatus.Ativo,
                    OperacaoFinanceiraCom = OperacaoFinanceiraCom.Carteira,
                    TipoLancamento = TipoLancamento
                };
            }
            set
            {
                RaisePropertyChanged(nameof(SearchTipoLancamentoCarteira));
            }
        }
        public SearchTipoLancamentoFinanceiroInfo SearchTipoLancamentoJurosMora
        {
            get
            {
                // Unlike the bank and wallet filters, this one sets no TipoLancamento and does not
                // depend on TipoTitulo, so it never changes. It is limited to client operations.
                return new SearchTipoLancamentoFinanceiroInfo()
                { 
                 Page= 1,
                 Take = 50,
                 Status = SearchEntityStatus.Ativo,
                 OperacaoFinanceiraCom = OperacaoFinanceiraCom.Cliente
                };
            }
            set
            {
                RaisePropertyChanged(nameof(SearchTipoLancamentoJurosMora));
            }
        }
    }
}
