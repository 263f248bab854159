namespace NFSe.Model;

/// <summary>
/// A null Aliquota is written as xsi:nil.
/// </summary>
public class ValoresServico
{
    public decimal ValorServicos { get; set; }

    public decimal? Aliquota { get; set; }
}
