/*
 * A bill linking issuer and recipient, value, nature, payment form, an asset and its installment
 * items. Cancelado marks it cancelled, and DataEmissao may be null.
 */
namespace Dominio.DTO
{
    public class TituloDTO : EntityDTO
    {
        public BemDTO Bem { get; set; }
        public bool Cancelado { get; set; }
        public DateTime? DataEmissao { get; set; }
        public decimal Valor { get; set; }
        public FormaPagamentoDTO FormaPagamento { get; set; }
        public List<ItemTituloDTO> ItemTitulos { get; set; }
        public NaturezaTituloDTO Natureza { get; set; }
        public PessoaDTO Destinatario { get; set; }
        public PessoaDTO Emitente { get; set; }
    }
}
