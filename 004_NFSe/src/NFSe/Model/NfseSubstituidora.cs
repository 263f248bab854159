namespace NFSe.Model;

/// <summary>
/// The invoice issued in place of the replaced one.
/// </summary>
public class NfseSubstituidora
{
    public CompNfse CompNfse { get; set; }
}
