/*
 * Financial settings that hold a default carteira, a nature for cartão corporativo bills, and the
 * TipoLancamentoFinanceiroDTO to use for each kind of money movement, such as balances, interest,
 * fees, cash withdrawals and transfers.
 */
namespace Dominio.DTO
{
    public class ConfiguracaoFinanceiroDTO : EntityDTO
    {
        public bool DescontarTaxaTituloAdministradora { get; set; }
        public CarteiraDTO CarteiraPadrao { get; set; }
        public NaturezaTituloDTO NaturezaTituloFaturaCartaoCorporativo { get; set; }
        /// <summary>
        /// The balance types come in four: credit and debit, each split into one for the initial
        /// balance and one for the final balance, so a balance movement of either sign has its own
        /// type.
        /// </summary>
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroCreditoSaldoFinal { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroCreditoSaldoInicial { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroDebitoSaldoFinal { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroDebitoSaldoInicial { get; set; }
        /// <summary>
        /// Juros and Mora each have two separate types, one for payable and one for receivable.
        /// </summary>
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroJurosAPagar { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroJurosAReceber { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroMoraAPagar { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroMoraAReceber { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroPagamentoFatura { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroSangria { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroSuprimento { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroTarifaBoleto { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroTaxaAdministradora { get; set; }
        /// <summary>
        /// A transfer uses two types, origin and destination, and each of those is split by whether
        /// that side is a carteira or a bank account.
        /// </summary>
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroTransferenciaDestinoCarteira { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroTransferenciaDestinoConta { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroTransferenciaOrigemCarteira { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroTransferenciaOrigemConta { get; set; }
    }
}
