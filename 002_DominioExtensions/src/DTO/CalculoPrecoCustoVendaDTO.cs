/*
 * Holds a cost price and a sale price for one ItemEstoqueDTO, with an Ignorar flag.
 */
namespace Dominio.DTO
{
    public class CalculoPrecoCustoVendaDTO : EntityDTO
    {
        public bool Ignorar { get; set; }
        public decimal PrecoCusto { get; set; }
        public decimal PrecoVenda { get; set; }
        public ItemEstoqueDTO ItemEstoque { get; set; }
    }
}
