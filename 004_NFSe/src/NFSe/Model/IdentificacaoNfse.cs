/*
 * Identifies an issued note by number, provider tax ids and municipality; ProviderBase fills it
 * for cancel and replace orders.
 */
namespace NFSe.Model;

public class IdentificacaoNfse
{
    public string Numero { get; set; }

    public CpfCnpj CpfCnpj { get; set; }

    public string InscricaoMunicipal { get; set; }

    public int? CodigoMunicipio { get; set; }
}
