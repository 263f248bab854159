/*
 * Edits a service nature record: descriptions, a default text, and flags whose setters clear
 * dependent fields. Validate runs two checks in order and reports only the first failure: an
 * operation nature is required when Mercadoria is on, and a title nature when Pagamento is on
 * unless Orcamento is set. The window title reads "Novo Cadastro" for new entities and shows the
 * description otherwise.
 */
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Messages;
using Single.Services;

namespace Single.ViewModel
{
    [Module(Modules.Cadastros, SubModules.NaturezaServico)]
    public class CadastroNaturezaServicoViewModel : CadastroBaseViewModel<NaturezaServicoDTO>
    {
        public CadastroNaturezaServicoViewModel(ISessionService session) : base(session)
        {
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
        /// E.g. Mercadoria on with no operation nature fails on the first message even if the title
        /// nature is also missing.
        /// </summary>
        protected override bool Validate()
        {
            if (Mercadoria && NaturezaOperacao == null)
            {
                Notification("Natureza da Operação não informada", NotificationMsg.NotificationType.Error);

                return false;
            }

            if (Pagamento && NaturezaTitulo == null && !Orcamento)
            {
                Notification("Natureza de Título não informada", NotificationMsg.NotificationType.Error);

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

        public NaturezaTituloDTO? NaturezaTitulo
        {
            get => Entity!.NaturezaTitulo;
            set
            {
                Entity.NaturezaTitulo = value;
                RaisePropertyChanged(nameof(NaturezaTitulo));
            }
        }

        /// <summary>
        /// Turning this on clears automatic billing, Fiscal and the title nature. It drops the
        /// linked operation nature only when that nature is not itself a quote: a link with
        /// Orcamento false is cleared, one with Orcamento true is kept.
        /// </summary>
        public bool Orcamento
        {
            get => Entity?.Orcamento ?? false;
            set
            {
                Entity.Orcamento = value;
                if (value)
                {
                    FaturamentoAutomatico = false;
                    Fiscal = false;
                    NaturezaTitulo = null;

                    if (NaturezaOperacao != null && NaturezaOperacao.Orcamento == false)
                        NaturezaOperacao = null;
                }
                RaisePropertyChanged(nameof(Orcamento));
            }
        }

        /// <summary>
        /// Switching payment off also switches off automatic billing.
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
        /// Exposes the entity's TextoPadrao under the name DescricaoPadrao for binding.
        /// </summary>
        public string? DescricaoPadrao
        {
            get => Entity?.TextoPadrao;
            set
            {
                Entity.TextoPadrao = value;
                RaisePropertyChanged(nameof(DescricaoPadrao));
            }
        }

        public bool Fiscal
        {
            get => Entity?.Fiscal ?? false;
            set
            {
                Entity.Fiscal = value;
                RaisePropertyChanged(nameof(Fiscal));
            }
        }

        /// <summary>
        /// Switching this off clears the operation nature, so the Validate check on it applies only
        /// while this is on.
        /// </summary>
        public bool Mercadoria
        {
            get => Entity?.Mercadoria ?? false;
            set
            {
                Entity.Mercadoria = value;

                if (!value)
                {
                    NaturezaOperacao = null;
                }

                RaisePropertyChanged(nameof(Mercadoria));
            }
        }

        public NaturezaOperacaoDTO? NaturezaOperacao
        {
            get => Entity?.NaturezaOperacao;
            set
            {
                Entity.NaturezaOperacao = value;
                RaisePropertyChanged(nameof(NaturezaOperacao));
            }
        }
    }
}
