/*
 * Four values, numbered 0 to 3 in declared order; Cancelamento is the default.
 */
namespace Single.Model.Enumerations
{
    public enum OperacaoJustificativa
    {
        Cancelamento,
        Inutilizacao,
        OperacaoNaoRealizada,
        CartaCorrecao
    }
}
