/*
 * RPS identification: number, series and type, with the type written as its integer code.
 */
using System.Xml.Serialization;

namespace NFSe.Model;

public class IdentificacaoRps
{
    public string Numero { get; set; }

    public string Serie { get; set; }

    [XmlIgnore] public TipoRps? Tipo { get; set; }

    [XmlElement("Tipo")] public string TipoStr
    {
        // A null Tipo is written as "1".
        get => Tipo.HasValue ? $"{(int)Tipo.Value}" : "1";
        set => Tipo = (TipoRps?)(int.Parse(value));
    }
}
