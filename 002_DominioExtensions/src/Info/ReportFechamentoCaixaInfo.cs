/*
 * Holds a caixa id and five booleans: Geral, Produtos, ProdutosGrupo, Sangrias and
 * VendasFuncionario.
 */
namespace Dominio.Info
{
    public class ReportFechamentoCaixaInfo
    {
        public bool Geral { get; set; }
        public bool Produtos { get; set; }
        public bool ProdutosGrupo { get; set; }
        public bool Sangrias { get; set; }
        public bool VendasFuncionario { get; set; }
        public Guid? IdCaixa { get; set; }
    }
}
