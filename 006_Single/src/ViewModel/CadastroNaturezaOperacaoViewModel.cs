/*
 * Edits an operation nature record: text fields, enum-backed choices shown as description strings,
 * and flags whose setters switch other flags and fields. The constructor builds the description
 * lists once. Loaded sets the title and the Inserting state, syncs EmpresaEmitente and Entrada,
 * and preselects defaults for new records. The enum properties convert description text to enum
 * values and back, so the list text and the converters must agree. Validate blocks a save that
 * needs a title nature but has none.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using MahApps.Metro.Controls;
using Single.Extensions;
using Single.Messages;
using Single.Services;

namespace Single.ViewModel
{
    public class CadastroNaturezaOperacaoViewModel : CadastroBaseViewModel<NaturezaOperacaoDTO>
    {
        public CadastroNaturezaOperacaoViewModel(ISessionService session) : base(session)
        {
            // Each list holds the descriptions of one enum's values, in the order the extension
            // returns them.
            ListaNaturezaMovimento = EnumExtensions.GetEnumListDescriptions<NaturezaMovimento>(typeof(NaturezaMovimento));
            ListaDestinatario = EnumExtensions.GetEnumListDescriptions<TipoEntidade>(typeof(TipoEntidade));
            ListaModelo = EnumExtensions.GetEnumListDescriptions<ModeloDocumentoFiscal>(typeof(ModeloDocumentoFiscal));
            ListaFinalidadeEmissaoNfe = EnumExtensions.GetEnumListDescriptions<FinalidadeEmissaoNfe>(typeof(FinalidadeEmissaoNfe));
            ListaIndicadorPresencaComprador = EnumExtensions.GetEnumListDescriptions<IndicadorPresencaComprador>(typeof(IndicadorPresencaComprador));
        }

        protected override void Loaded()
        {
            SetTitle();

            // Inserting is true for new records; the Padrao check below also sets it true for
            // existing default records.
            Inserting = Entity?.IsNew ?? false;

            // Assigning the entity's own value through the setter raises the change notification
            // for the view.
            EmpresaEmitente = Entity?.EmpresaEmitente ?? false;
            // Entrada is true only when the movement is Entrada; a null movement gives false.
            Entrada = Entity?.NaturezaMovimento == Dominio.Enumerations.NaturezaMovimento.Entrada;

            if (Inserting)
            {
                // New records start on the first listed option; an empty list gives null, which
                // clears the enum value.
                NaturezaMovimento = ListaNaturezaMovimento?.FirstOrDefault();
                Destinatario = ListaDestinatario?.FirstOrDefault();
            }

            if (Entity?.Padrao == true)
            {
                Inserting = true;
            }
        }

        protected override void SetTitle()
        {
            if (Entity?.IsNew ?? false)
            {
                Title = $"Novo Cadastro";

                return;
            }

            Title = Entity?.Descricao;
        }

        /// <summary>
        /// E.g. Pagamento true, NaturezaTitulo null and Orcamento false shows the error and returns
        /// false; the same case with Orcamento true passes.
        /// </summary>
        protected override bool Validate()
        {
            if (Pagamento && NaturezaTitulo == null && !Orcamento)
            {
                Notification("Selecione uma Natureza de Título", NotificationMsg.NotificationType.Error);

                return false;
            }

            return true;
        }

        public string? Descricao
        {
            get => Entity?.Descricao;
            set
            {
                Entity.Descricao = value;
                RaisePropertyChanged(nameof(Descricao));
            }
        }

        public string? DescricaoPdv
        {
            get => Entity?.DescricaoPdv;
            set
            {
                Entity.DescricaoPdv = value;
                RaisePropertyChanged(nameof(DescricaoPdv));
            }
        }

        public bool EmpresaEmitente
        {
            get => Entity?.EmpresaEmitente ?? false;
            set
            {
                Entity.EmpresaEmitente = value;
                RaisePropertyChanged(nameof(EmpresaEmitente));
            }
        }

        /// <summary>
        /// Not stored on the entity; it is derived state kept in step by Loaded and the
        /// NaturezaMovimento setter.
        /// </summary>
        private bool entrada;
        public bool Entrada
        {
            get => entrada;
            set
            {
                entrada = value;
                RaisePropertyChanged(nameof(Entrada));
            }
        }

        public List<string>? ListaNaturezaMovimento { get; set; }
        /// <summary>
        /// The setter parses the description back into the enum (null clears it) and recomputes
        /// Entrada from the result.
        /// </summary>
        public string? NaturezaMovimento
        {
            get => Entity?.NaturezaMovimento?.GetDescriptionFromEnum();
            set
            {
                Entity.NaturezaMovimento = value?.GetEnumFromDescription<NaturezaMovimento>();
                Entrada = Entity.NaturezaMovimento == Dominio.Enumerations.NaturezaMovimento.Entrada;

                RaisePropertyChanged(nameof(NaturezaMovimento));
            }
        }

        public List<string>? ListaDestinatario { get; set; }
        public string? Destinatario
        {
            get => Entity?.EmitenteDestinatario?.GetDescriptionFromEnum();
            set
            {
                Entity.EmitenteDestinatario = value?.GetEnumFromDescription<TipoEntidade>();

                RaisePropertyChanged(nameof(Destinatario));
            }
        }

        public List<string>? ListaModelo { get; set; }
        public string? ModeloDocumento
        {
            get => Entity?.ModeloDocumentoFiscal?.GetDescriptionFromEnum();
            set
            {
                Entity.ModeloDocumentoFiscal = value?.GetEnumFromDescription<ModeloDocumentoFiscal>();
                RaisePropertyChanged(nameof(ModeloDocumento));
            }
        }

        public List<string>? ListaFinalidadeEmissaoNfe { get; set; }
        public string? FinalidadeEmissaoNfe
        {
            get => Entity?.FinalidadeEmissaoNfe?.GetDescriptionFromEnum();
            set
            {
                Entity.FinalidadeEmissaoNfe = value?.GetEnumFromDescription<FinalidadeEmissaoNfe>();
                RaisePropertyChanged(nameof(FinalidadeEmissaoNfe));
            }
        }

        public List<string>? ListaIndicadorPresencaComprador { get; set; }
        public string? IndicadorPresencaComprador
        {
            get => Entity?.IndicadorPresencaComprador?.GetDescriptionFromEnum();
            set
            {
                Entity.IndicadorPresencaComprador = value?.GetEnumFromDescription<IndicadorPresencaComprador>();
                RaisePropertyChanged(nameof(IndicadorPresencaComprador));
            }
        }

        /// <summary>
        /// Turning this on forces the movement to Saida and clears automatic billing, the title
        /// nature, the fiscal operation, stock movement and return. Turning it off changes nothing
        /// else. The Saida text comes from a different helper than the getter uses, and the setter
        /// parses it with GetEnumFromDescription, so that text must be one the parser recognises.
        /// </summary>
        public bool Orcamento
        {
            get => Entity?.Orcamento ?? false;
            set
            {
                Entity.Orcamento = value;
                if (value)
                {
                    NaturezaMovimento = Dominio.Extensions.EnumExtensions.GetDescriptionEnum(Dominio.Enumerations.NaturezaMovimento.Saida);
                    FaturamentoAutomatico = false;
                    NaturezaTitulo = null;
                    OperacaoFiscal = false;
                    MovimentaEstoque = false;
                    Devolucao = false;
                }
                RaisePropertyChanged(nameof(Orcamento));
            }
        }

        /// <summary>
        /// Turning this on forces the movement to Entrada and clears stock movement, return and
        /// quote. These are all false assignments, so they trigger no further cascades.
        /// </summary>
        public bool UsoConsumo
        {
            get => Entity?.UsoConsumo ?? false;
            set
            {
                Entity.UsoConsumo = value;
                if (value)
                {
                    NaturezaMovimento = Dominio.Extensions.EnumExtensions.GetDescriptionEnum(Dominio.Enumerations.NaturezaMovimento.Entrada);
                    MovimentaEstoque = false;
                    Devolucao = false;
                    Orcamento = false;
                }

                RaisePropertyChanged(nameof(UsoConsumo));
            }
        }

        /// <summary>
        /// Switching payment off also switches off automatic billing; switching it on leaves
        /// billing as it was.
        /// </summary>
        public bool Pagamento
        {
            get => Entity?.Pagamento ?? false;
            set
            {
                Entity.Pagamento = value;
                if (!value)
                {
                    FaturamentoAutomatico = false;
                }

                RaisePropertyChanged(nameof(Pagamento));
            }
        }

        /// <summary>
        /// A return excludes quote and consumption use. Those setters cascade only on true, so
        /// setting them false does not loop back here.
        /// </summary>
        public bool Devolucao
        {
            get => Entity?.Devolucao ?? false;
            set
            {
                Entity.Devolucao = value;
                if (value)
                {
                    Orcamento = false;
                    UsoConsumo = false;
                }
                RaisePropertyChanged(nameof(Devolucao));
            }
        }

        public bool FaturamentoAutomatico
        {
            get => Entity?.FaturamentoAutomatico ?? false;
            set
            {
                Entity.FaturamentoAutomatico = value;
                RaisePropertyChanged(nameof(FaturamentoAutomatico));
            }
        }

        /// <summary>
        /// On, the setter fills NFe, Normal and NaoAplica through the properties, which raises
        /// their notifications after this one. Off, it nulls the entity fields directly, so no
        /// notification is raised for those three properties from here.
        /// </summary>
        public bool OperacaoFiscal
        {
            get => Entity?.OperacaoFiscal ?? false;
            set
            {
                Entity.OperacaoFiscal = value;
                RaisePropertyChanged(nameof(OperacaoFiscal));

                if (value)
                {
                    ModeloDocumento = ModeloDocumentoFiscal.NFe.GetDescriptionFromEnum();
                    FinalidadeEmissaoNfe = Dominio.Enumerations.FinalidadeEmissaoNfe.Normal.GetDescriptionFromEnum();
                    IndicadorPresencaComprador = Dominio.Enumerations.IndicadorPresencaComprador.NaoAplica.GetDescriptionFromEnum();
                }
                else
                {
                    Entity.ModeloDocumentoFiscal = null;
                    Entity.FinalidadeEmissaoNfe = null;
                    Entity.IndicadorPresencaComprador = null;
                }
            }
        }

        public bool MovimentaEstoque
        {
            get => Entity?.MovimentaEstoque ?? false;
            set
            {
                Entity.MovimentaEstoque = value;
                RaisePropertyChanged(nameof(MovimentaEstoque));
            }
        }

        public bool CalculaPrecoCustoVenda
        {
            get => Entity?.CalculaPrecoCustoVenda ?? false;
            set
            {
                Entity.CalculaPrecoCustoVenda = value;
                RaisePropertyChanged(nameof(CalculaPrecoCustoVenda));
            }
        }

        /// <summary>
        /// Validate requires this when Pagamento is on and Orcamento is off; Orcamento clears it.
        /// </summary>
        public NaturezaTituloDTO? NaturezaTitulo
        {
            get => Entity?.NaturezaTitulo;
            set
            {
                Entity.NaturezaTitulo = value;
                RaisePropertyChanged(nameof(NaturezaTitulo));
            }
        }
    }
}
