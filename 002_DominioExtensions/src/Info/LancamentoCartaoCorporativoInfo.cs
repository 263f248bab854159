/*
 * Describes one card entry. Vencimento is required and Data optional, alongside an amount, card
 * item id and description.
 */
namespace Dominio.Info
{
    public class LancamentoCartaoCorporativoInfo
    {
        public DateTime Vencimento { get; set; }
        public DateTime? Data { get; set; }
        public decimal Valor { get; set; }
        public Guid? ItemCartaoId { get; set; }
        public string Descricao { get; set; }
    }
}
