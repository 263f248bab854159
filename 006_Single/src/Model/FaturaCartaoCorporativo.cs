/*
 * Corporate card invoice with a date, per-card statements and extra charges. Total adds the card
 * totals to the charges, and ToString shows the date as dd/MM/yyyy.
 */
namespace Single.Model
{
    public class FaturaCartaoCorporativo
    {
        public DateTime? Data { get; set; }
        public List<CartaoCorporativoFatura>? Cartoes { get; set; }
        public List<LancamentoCartaoCorporativo>? Encargos { get; set; }
        public decimal Total => Cartoes?.Sum(x => x.Total) + TotalEncargos ?? 0m;
        public decimal TotalEncargos => Encargos?.Sum(x => x.Valor) ?? 0m;
        public override string ToString()
        {
            return $"Fatura {Data:dd/MM/yyyy}";
        }
    }
}
