/*
 * A product record: scale, barcode and GTIN codes, descriptions, group, image, reference, type,
 * unit, base price and profit margin, plus NCM, CEST, fiscal settings, IPI framing and unit
 * conversion factors. ToString gives "code - description".
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ProdutoDTO : EntityDTO
    {
        public CestDTO Cest { get; set; }
        public ConfiguracaoFiscalProdutoDTO ConfiguracaoFiscal { get; set; }
        public decimal MargemLucro { get; set; }
        public decimal PrecoBase { get; set; }
        /// <summary>
        /// Starts null, so code that iterates it must check first.
        /// </summary>
        public List<FatorConversaoDTO> FatoresConversao { get; set; }
        public NcmDTO Ncm { get; set; }
        public string CodigoBalanca { get; set; }
        public string CodigoBarras { get; set; }
        public string CodigoGTIN { get; set; }
        public string Descricao { get; set; }
        public string DescricaoDetalhada { get; set; }
        public string Grupo { get; set; }
        public string Imagem { get; set; }
        public string Referencia { get; set; }
        public TipoProduto TipoProduto { get; set; }
        public UnidadeMedida UnidadeMedida { get; set; }
        public string EnquadramentoIPI { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
