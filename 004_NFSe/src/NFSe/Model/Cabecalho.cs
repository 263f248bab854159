/*
 * Header data: the data version as an element and the version as an XML attribute.
 */
using System.Xml.Serialization;

namespace NFSe.Model;

public class Cabecalho
{
    public string VersaoDados { get; set; }

    [XmlAttribute] // Informar por ultimo
    public string Versao { get; set; }
}
