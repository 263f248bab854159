namespace NFSe.Model;

/// <summary>
/// Written as its ABRASF code.
/// </summary>
public enum CodigoCancelamentoNfse
{
    ErroEmissao = 1
}
