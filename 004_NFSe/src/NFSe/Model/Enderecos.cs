/*
 * Postal address of a party.
 */
namespace NFSe.Model;

public class Enderecos
{
    public string Endereco { get; set; }

    public string Numero { get; set; }

    public string Complemento { get; set; }

    public string Bairro { get; set; }

    public int CodigoMunicipio { get; set; }

    public string Uf { get; set; }

    public int? CodigoPais { get; set; }

    /// <summary>
    /// CodigoPais is omitted from the XML when null; CodigoMunicipio, a plain int, is always
    /// written, 0 if never set.
    /// </summary>
    public bool ShouldSerializeCodigoPais()
    {
        return CodigoPais.HasValue;
    }

    public string Cep { get; set; }
}
