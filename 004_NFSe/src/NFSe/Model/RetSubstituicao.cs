/*
 * The accepted side of a replacement reply, carrying the replacing invoice.
 */
namespace NFSe.Model;

public class RetSubstituicao
{
    public NfseSubstituidora NfseSubstituidora { get; set; }
}
