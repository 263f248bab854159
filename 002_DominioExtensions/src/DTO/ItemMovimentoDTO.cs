/*
 * One line of a movement: quantity, unit, prices and the amounts added or taken off, plus its
 * fiscal data and its stock movement. ValorTotal is stored, not computed here, and the discount
 * stays outside AcrescimoTotal: for example, surcharge 2, expenses 3 and freight 5 give 10
 * whatever the discount is.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ItemMovimentoDTO : EntityDTO
    {
        /// <summary>
        /// Everything added on top of the products: surcharge, expenses and freight.
        /// </summary>
        public decimal AcrescimoTotal => ValorAcrescimo + ValorDespesas + ValorFrete;
        public decimal Quantidade { get; set; }
        public decimal QuantidadeConvertida { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorDespesas { get; set; }
        public decimal ValorFrete { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorUnitario { get; set; }
        public int NItem { get; set; }
        public ItemMovimentoFiscalDTO ItemMovimentoFiscal { get; set; }
        public MovimentoEstoqueDTO MovimentoEstoque { get; set; }
        public ProdutoDTO Produto { get; set; }
        public UnidadeMedida UnidadeMedida { get; set; }
    }
}
