namespace NFSe.Model;

/// <summary>
/// ABRASF codes: 1 withheld, 2 not withheld.
/// </summary>
public enum IssRetido
{
    Sim = 1,
    Nao = 2
}
