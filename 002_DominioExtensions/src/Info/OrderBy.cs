/*
 * Sort choices for searches. SearchInfo.OrderBy holds one and defaults to Data, the first member,
 * with value 0.
 */
namespace Dominio.Info
{
    public enum OrderBy
    {
        Data,
        Alfabetica,
        Nome,
        Asc,
        Desc,
        DESC,
        Descending,
        DescendingIncremental,
        Chave,
        DataEmissao,
        Melhores,
        OrderTituloFluxo,
        QuantidadeCrescente,
        VencimentoDesc
    }
}
