/*
 * Groups one person's corporate card entries under a card ending; Total sums the entry values and
 * gives 0 when the list is null.
 */
using Dominio.DTO;

namespace Single.Model
{
    public class CartaoCorporativoFatura
    {
        public PessoaDTO? Pessoa { get; set; }
        public string? Final { get; set; }

        public List<LancamentoCartaoCorporativo>? Lancamentos { get; set; }
        public decimal Total => Lancamentos?.Sum(x => x.Valor) ?? 0m;

        public override string ToString()
        {
            return Pessoa?.Fantasia + " - " + Final;
        }
    }
}
