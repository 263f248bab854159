using Dominio.DTO;
using Dominio.Info;

namespace ApiClient.Common
{
    // Shapes exchanged with the API that Dominio does not name. Callers build them with a
    // target-typed new() or only read their members.

    /// <summary>Argument of CartaoCorporativoController.GetFaturas: the statements of a card in a year.</summary>
    public class FaturasCartaoInfo
    {
        public int Ano { get; set; }
        public Guid IdCartao { get; set; }
    }

    /// <summary>Argument of ConciliacaoBancariaController.Search: the reconciliations of an account on some days.</summary>
    public class ConciliacaoBancariaDatasInfo
    {
        public List<DateTime>? Dates { get; set; }
        public Guid? IdConta { get; set; }
    }

    /// <summary>Argument of ServicoController.VincularMovimento.</summary>
    public class VincularMovimentoInfo
    {
        public Guid IdServico { get; set; }
        public Guid IdMovimento { get; set; }
    }

    /// <summary>Link between a supplier's product code and a product (ProdutosController).</summary>
    public class FornecedorProdutoDTO
    {
        public Guid? Id { get; set; }
        public string? Codigo { get; set; }
        public Guid IdFornecedor { get; set; }
        public ProdutoDTO? Produto { get; set; }
    }

    /// <summary>Installment rows of TituloController.Search with the settled and open totals.</summary>
    public class SearchedTituloInfo : SearchedInfo<ItemTituloFluxoDTO>
    {
        public decimal SaldoBaixado { get; set; }
        public decimal SaldoABaixar { get; set; }
    }
}
