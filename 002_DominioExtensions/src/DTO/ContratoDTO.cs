/*
 * A contract's terms: value, Juros and Mora, billing and due days, payment form and type, product,
 * service nature and notes. It is shown as "Codigo - Descricao".
 */
namespace Dominio.DTO
{
    public class ContratoDTO : EntityDTO
    {
        public decimal Juros { get; set; }
        public decimal Mora { get; set; }
        public decimal Valor { get; set; }
        public FormaPagamentoDTO FormaPagamento { get; set; }
        /// <summary>
        /// These are plain ints; nothing here checks them against the length of a month.
        /// </summary>
        public int DiaFatura { get; set; }
        public int DiaVencimento { get; set; }
        public NaturezaServicoDTO NaturezaServico { get; set; }
        public ProdutoDTO Produto { get; set; }
        public string Descricao { get; set; }
        public string Observacoes { get; set; }
        public TipoPagamentoDTO TipoPagamento { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
