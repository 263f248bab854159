/*
 * Adds Servico, ComCest and ComConfiguracaoFiscal flags, NCM, CEST and ConfiguracaoFiscal ids, and
 * group text. ConfiguracaoFiscalProdutoInfo embeds one.
 */
namespace Dominio.Info
{
    public class SearchProdutoInfo : SearchInfo
    {
        public bool? Servico { get; set; }
        public bool? ComCest { get; set; }
        public bool? ComConfiguracaoFiscal { get; set; }
        public Guid? IdConfiguracaoFiscal { get; set; }
        public Guid? IdNCM { get; set; }
        public string Grupo { get; set; }
        public Guid? IdCEST { get; set; }
    }
}
