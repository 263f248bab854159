namespace NFSe.Model;

/// <summary>
/// ABRASF codes: 1 the customer, 2 another party (the intermediary).
/// </summary>
public enum ResponsavelRetencao
{
    Tomador = 1,
    OutroResponsavel = 2
}
