/*
 * One part of a payment: amount, change, method and type, and references to the card, wallet, Pix
 * bank account, corporate card, asset and title it may use. Parcelas holds its instalments and
 * starts null, so it must be checked before use.
 */
namespace Dominio.DTO
{
    public class ItemPagamentoDTO : EntityDTO
    {
        public List<ParcelaDTO> Parcelas { get; set; }
        public BemDTO Bem { get; set; }
        public CartaoDTO Cartao { get; set; }
        public CarteiraDTO Carteira { get; set; }
        public ContaBancariaDTO ContaBancariaPix { get; set; }
        public decimal Valor { get; set; }
        public FormaPagamentoDTO FormaPagamento { get; set; }
        public ItemCartaoCorporativoDTO CartaoCorporativo { get; set; }
        public string CodigoAutorizacaoCartao { get; set; }
        public TipoPagamentoDTO TipoPagamento { get; set; }
        public TituloDTO Titulo { get; set; }
        public decimal Troco { get; set; }
    }
}
