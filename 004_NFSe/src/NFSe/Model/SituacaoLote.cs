namespace NFSe.Model;

/// <summary>
/// ABRASF codes of a lot's situation.
/// </summary>
public enum SituacaoLote
{
    NaoRecebido = 1,
    NaoProcessado = 2,
    ProcessadoComErro = 3,
    Sucesso = 4
}
