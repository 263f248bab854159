/*
 * One card payment option: condition, fee rate, days to settle and instalment count, stored as
 * plain values without checks.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ItemCartaoDTO : EntityDTO
    {
        public CondicaoPagamento CondicaoPagamento { get; set; }
        public decimal Taxa { get; set; }
        public int PrazoLiquidacao { get; set; }
        public int QuantidadeParcelas { get; set; }
    }
}
