/*
 * Holds a ConfiguracaoFiscal id with a product id list and a product search filter.
 */
using Dominio.DTO;

namespace Dominio.Info
{
    public class ConfiguracaoFiscalProdutoInfo
    {
        public List<Guid> Produtos { get; set; }
        public SearchProdutoInfo SearchProdutoInfo { get; set; }
        public Guid? ConfiguracaoFiscal { get; set; }
    }
}
