/*
 * One product line of a service with quantity, unit price and stored surcharge, discount, expense
 * and total values; nothing here computes the total.
 */
namespace Dominio.DTO
{
    public class ItemServicoDTO : EntityDTO
    {
        public decimal Quantidade { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorDespesas { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorUnitario { get; set; }
        public ProdutoDTO Produto { get; set; }
    }
}
