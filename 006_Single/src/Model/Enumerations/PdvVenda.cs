/*
 * Two values: Venda is 0, and so the default, and Orcamento is 1.
 */
namespace Single.Model.Enumerations
{
    public enum PdvVenda
    {
        Venda,
        Orcamento
    }
}
