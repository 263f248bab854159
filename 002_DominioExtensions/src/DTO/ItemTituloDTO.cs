/*
 * One instalment of a title: dates, value, amount due, paid value and balance, with the financial
 * entries and bank slips tied to it. Juros and Mora are nullable, and their setters store the
 * value, raise the change notice and fire JurosMoraDelegate; JurosTitulo and MoraTitulo are plain
 * values that notify nothing. LancamentosFinanceiro and Boletos start as empty lists, while
 * LancamentoFinanceirosReferencia starts null.
 */
namespace Dominio.DTO
{
    public class ItemTituloDTO : EntityDTO
    {
        private decimal? juros;
        private decimal? mora;

        public List<LancamentoFinanceiroDTO> LancamentosFinanceiro { get; set; } = new();
        public DateTime? DataEmissao { get; set; }
        public DateTime? DataVencimento { get; set; }
        public decimal JurosTitulo { get; set; }
        public decimal MoraTitulo { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// Raised when Juros or Mora change, so totals on screen follow.
        /// </summary>
        public event Action? JurosMoraDelegate;
        public int Parcela { get; set; }
        public List<BoletoDTO> Boletos { get; set; } = new();
        public decimal APagar { get; set; }
        /// <summary>
        /// Nullable, so an empty entry can be told apart from zero; any write fires the delegate,
        /// even if the value is unchanged.
        /// </summary>
        public decimal? Juros
        {
            get => juros;
            set
            {
                juros = value;
                RaisePropertyChanged();
                JurosMoraDelegate?.Invoke();
            }
        }

        public decimal? Mora
        {
            get => mora;
            set
            {
                mora = value;
                RaisePropertyChanged();
                JurosMoraDelegate?.Invoke();
            }
        }
        public NaturezaTituloDTO NaturezaTitulo { get; set; }
        public int? CodigoTitulo { get; set; }
        public string DestinatarioTitulo { get; set; }
        public Guid? IdTitulo { get; set; }
        public List<LancamentoFinanceiroDTO> LancamentoFinanceirosReferencia { get; set; }
        public string Referencia { get; set; }
        public decimal ValorPago { get; set; }
        public decimal SaldoLancamentos { get; set; }
    }
}
