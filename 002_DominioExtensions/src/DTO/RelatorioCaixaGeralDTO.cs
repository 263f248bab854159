/*
 * Carries the final balance of a general cash report.
 */
namespace Dominio.DTO
{
    public class RelatorioCaixaGeralDTO : EntityDTO
    {
        public decimal SaldoFinal { get; set; }
    }
}
