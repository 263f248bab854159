namespace NFSe.Model;

/// <summary>
/// The issued invoice: its number, verification code and the declaration it came from.
/// </summary>
public class InfNfse
{
    public string Numero { get; set; }

    public string CodigoVerificacao { get; set; }

    public DeclaracaoPrestacaoServico DeclaracaoPrestacaoServico { get; set; }
}
