/*
 * Municipality code and state of the generating body.
 */
namespace NFSe.Model;

public class IdentificacaoOrgaoGerador
{
    public int CodigoMunicipio { get; set; }

    public string Uf { get; set; }
}
