/*
 * Holds the InfNfse content of one invoice under a single Nfse object.
 */
namespace NFSe.Model;

public class Nfse
{
    public InfNfse InfNfse { get; set; }
}
