/*
 * One stock movement of an item: date, quantity, nature and the id of the movement behind it.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class MovimentoEstoqueDTO : EntityDTO
    {
        public DateTime DataMovimento { get; set; }
        public decimal Quantidade { get; set; }
        public Guid IdMovimento { get; set; }
        public ItemEstoqueDTO ItemEstoque { get; set; }
        public NaturezaMovimento Natureza { get; set; }
    }
}
