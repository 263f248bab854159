/*
 * Identifies the provider by tax number and municipal registration.
 */
namespace NFSe.Model;

public class IdentificacaoPrestador
{
    public CpfCnpj CpfCnpj { get; set; }

    public string InscricaoMunicipal { get; set; }
}
