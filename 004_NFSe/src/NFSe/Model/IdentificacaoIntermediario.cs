/*
 * Identifies an intermediary by tax number and municipal registration.
 */
namespace NFSe.Model;

public class IdentificacaoIntermediario
{
    public CpfCnpj CpfCnpj { get; set; }

    public string InscricaoMunicipal { get; set; }
}
