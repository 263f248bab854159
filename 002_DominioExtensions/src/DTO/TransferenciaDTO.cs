/*
 * A money transfer, possibly between branches, tied to one financial entry at the origin and one
 * at the destination. It also carries a value, an optional date, notes and a cancelled flag.
 */
namespace Dominio.DTO
{
    public class TransferenciaDTO : EntityDTO
    {
        public bool Cancelado { get; set; }
        public bool EntreFiliais { get; set; }
        public DateTime? Data { get; set; }
        public decimal Valor { get; set; }
        public EmpresaDTO FilialDestino { get; set; }
        public LancamentoFinanceiroDTO LancamentoFinanceiroDestino { get; set; }
        public LancamentoFinanceiroDTO LancamentoFinanceiroOrigem { get; set; }
        public string Observacoes { get; set; }
    }
}
