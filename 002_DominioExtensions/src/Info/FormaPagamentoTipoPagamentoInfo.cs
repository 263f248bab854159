/*
 * Pairs one FormaPagamento id with a list of TipoPagamento ids.
 */
namespace Dominio.Info
{
    public class FormaPagamentoTipoPagamentoInfo
    {
        public Guid? IdFormaPagamento { get; set; }
        public List<Guid> IdsTipoPagamento { get; set; }
    }
}
