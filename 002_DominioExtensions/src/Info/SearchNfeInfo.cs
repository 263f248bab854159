using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchNfeInfo : SearchInfo
    {
        public bool? Cancelados { get; set; }
        public bool? RejeitadaOuComErro { get; set; }
        public bool? Autorizada { get; set; }
        public DateTime? DataEmissaoFinal { get; set; }
        public DateTime? DataEmissaoInicio { get; set; }
        public DateTime? DataMovimentoFinal { get; set; }
        public DateTime? DataMovimentoInicio { get; set; }
        /// <summary>
        /// EmitenteDestinatario and IdEmitenteDestinatario are separate properties of the same
        /// type; setting one leaves the other null.
        /// </summary>
        public Guid? EmitenteDestinatario { get; set; }
        public Guid? IdFuncionario { get; set; }
        public Guid? IdProduto { get; set; }
        public Guid? IdNaturezaOperacao { get; set; }
        /// <summary>
        /// Codigo, a nullable long, is separate from the string filters Chave and Numero.
        /// </summary>
        public long? Codigo { get; set; }
        public NaturezaMovimento? NaturezaMovimento { get; set; }
        public string Chave { get; set; }
        public string Numero { get; set; }
        /// <summary>
        /// ComErro is separate from RejeitadaOuComErro; each is set independently.
        /// </summary>
        public bool? ComErro { get; set; }
        public Guid? IdCaixa { get; set; }
        public Guid? IdEmitenteDestinatario { get; set; }
        public Guid? IdPdv { get; set; }
    }
}
