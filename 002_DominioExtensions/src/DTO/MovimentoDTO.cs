/*
 * Carries a movement's parties, items, payment and fiscal data; MovimentoExtensions fills its
 * value fields from the items, cancels it and builds it from earlier movements.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class MovimentoDTO : EntityDTO
    {
        public bool CanEnviar { get; set; }
        public bool Cancelado { get; set; }
        public DateTime? DataEmissao { get; set; }
        public DateTime? DataMovimento { get; set; }
        public decimal ValorAcrescimo { get; set; }
        /// <summary>
        /// RatearValores reads this as the discount to share among the items, then CalcularTotais
        /// replaces it with the items' sum.
        /// </summary>
        public decimal ValorDesconto { get; set; }
        public decimal ValorDespesas { get; set; }
        public decimal ValorFrete { get; set; }
        /// <summary>
        /// Sum of unit price times quantity over the items, before discount, surcharge, expenses
        /// and freight.
        /// </summary>
        public decimal ValorSubTotal { get; set; }
        public decimal ValorTotal { get; set; }
        public EmpresaDTO Empresa { get; set; }
        public FuncionarioDTO Funcionario { get; set; }
        public Guid? IdManifestacao { get; set; }
        public Guid? IdServico { get; set; }
        public List<ItemMovimentoDTO> Itens { get; set; }
        /// <summary>
        /// Movements this one was built from; Referenciar appends the origin here after copying its
        /// items.
        /// </summary>
        public List<MovimentoDTO> Referenciados { get; set; }
        public MovimentoFiscalDTO MovimentoFiscal { get; set; }
        public NaturezaMovimento? NaturezaMovimento { get; set; }
        public NaturezaOperacaoDTO NaturezaOperacao { get; set; }
        public int? NfeStatus { get; set; }
        public PagamentoDTO Pagamento { get; set; }
        public PessoaDTO Destinatario { get; set; }
        public PessoaDTO Emitente { get; set; }
        public PessoaDTO EmitenteDestinatario { get; set; }
        public SituacaoMovimento? SituacaoMovimento { get; set; }
        public string Numero { get; set; }
        public string Observacao { get; set; }
        public CaixaDTO Caixa { get; set; }
        public PdvDTO Pdv { get; set; }
    }
}
