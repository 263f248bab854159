/*
 * Payment terms: condition, number of instalments, days to the first instalment and between
 * instalments, and surcharge and discount percentages, listed as "Codigo - Descricao".
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class FormaPagamentoDTO : EntityDTO
    {
        public CondicaoPagamento CondicaoPagamento { get; set; }
        public decimal PercentualAcrescimo { get; set; }
        public decimal PercentualDesconto { get; set; }
        public int DiasPrimeiraParcela { get; set; }
        public int IntervaloDias { get; set; }
        public int Parcelas { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
