/*
 * Three values numbered 0 to 2; an unset value holds Lancamento.
 */
namespace Single.Model
{
    public enum TipoLancamentoConciliacao
    {
        Lancamento,
        Transferencia,
        BaixaTitulo
    }
}
