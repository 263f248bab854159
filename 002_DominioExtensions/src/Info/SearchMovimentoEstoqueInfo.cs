/*
 * Adds a movement date range, an item id and a NaturezaMovimento to the base SearchInfo filter.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchMovimentoEstoqueInfo : SearchInfo
    {
        public DateTime? DataMovimentoFinal { get; set; }
        public DateTime? DataMovimentoInicio { get; set; }
        public Guid? IdItem { get; set; }
        public NaturezaMovimento? NaturezaMovimento { get; set; }
    }
}
