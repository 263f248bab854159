/*
 * A reconciliation of one ContaBancariaDTO, with an optional date and saldo.
 */
namespace Dominio.DTO
{
    public class ConciliacaoBancariaDTO : EntityDTO
    {
        public ContaBancariaDTO ContaBancaria { get; set; }
        public DateTime? Data { get; set; }
        public decimal? Saldo { get; set; }
    }
}
