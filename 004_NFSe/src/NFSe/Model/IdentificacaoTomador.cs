/*
 * Identifies the service taker by tax number and municipal registration.
 */
namespace NFSe.Model;

public class IdentificacaoTomador
{
    public CpfCnpj CpfCnpj { get; set; }

    public string InscricaoMunicipal { get; set; }
}
