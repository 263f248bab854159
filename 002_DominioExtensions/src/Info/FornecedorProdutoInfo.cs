/*
 * Links a Fornecedor id and a Produto id with a Codigo string.
 */
namespace Dominio.Info
{
    public class FornecedorProdutoInfo
    {
        public Guid? IdFornecedor { get; set; }
        public Guid? IdProduto { get; set; }
        public string Codigo { get; set; }
    }
}
