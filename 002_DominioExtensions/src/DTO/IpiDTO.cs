/*
 * Holds an item's IPI data: situation code, own and substituted rates and values, and the framing
 * code as free text.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class IpiDTO : EntityDTO
    {
        public CstIPI Cst { get; set; }
        public decimal Percentual { get; set; }
        public decimal PercentualSubstituido { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorSubstituido { get; set; }
        public string EnquadramentoIPI { get; set; }
    }
}
