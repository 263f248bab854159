/*
 * Holds a Vencimento date and a Valor amount, neither nullable.
 */
namespace Dominio.Info
{
    public class SugestaoLancamentoCartaoCorporativoInfo
    {
        public DateTime Vencimento { get; set; }
        public decimal Valor { get; set; }
    }
}
