/*
 * A payment: the amount paid and its items, a list that starts null.
 */
namespace Dominio.DTO
{
    public class PagamentoDTO : EntityDTO
    {
        public decimal ValorPago { get; set; }
        public List<ItemPagamentoDTO> Itens { get; set; }
    }
}
