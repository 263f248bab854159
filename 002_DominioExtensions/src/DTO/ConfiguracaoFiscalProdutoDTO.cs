/*
 * Product tax setup: a CFOP for each operation, each with an interstate variant, plus the ICMS,
 * IPI and PIS/COFINS taxation records, shown as "Codigo - Descricao".
 */
namespace Dominio.DTO
{
    public class ConfiguracaoFiscalProdutoDTO : EntityDTO
    {
        /// <summary>
        /// Each operation has two CFOPs, one plain and one Interestadual. This class holds both and
        /// does not choose between them.
        /// </summary>
        public CfopDTO CfopDevolucaoCompra { get; set; }
        public CfopDTO CfopDevolucaoCompraInterestadual { get; set; }
        public CfopDTO CfopDevolucaoVenda { get; set; }
        public CfopDTO CfopDevolucaoVendaInterestadual { get; set; }
        public CfopDTO CfopEntrada { get; set; }
        public CfopDTO CfopEntradaInterestadual { get; set; }
        public CfopDTO CfopSaida { get; set; }
        public CfopDTO CfopSaidaInterestadual { get; set; }
        public string Descricao { get; set; }
        public TributacaoICMSDTO TributacaoICMS { get; set; }
        public TributacaoIPIDTO TributacaoIPI { get; set; }
        public TributacaoPISCOFINSDTO TributacaoPISCOFINS { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
