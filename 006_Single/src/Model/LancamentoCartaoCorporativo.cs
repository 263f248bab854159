/*
 * One card entry: an optional date and description, plus its amount.
 */
namespace Single.Model
{
    public class LancamentoCartaoCorporativo
    {
        public DateTime? Data { get; set; }
        public string? Descricao { get; set; }
        public decimal Valor { get; set; }
    }
}
