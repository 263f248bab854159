// Stand-in for the NF-e library's DFe.Classes.Flags (written from 006_Single's callers).
using System.Xml.Serialization;

namespace DFe.Classes.Flags
{
    /// <summary>Document model (mod). The numeric value is the layout code.</summary>
    public enum ModeloDocumento
    {
        [XmlEnum("55")] NFe = 55,
        [XmlEnum("57")] CTe = 57,
        [XmlEnum("58")] MDFe = 58,
        [XmlEnum("65")] NFCe = 65,
        [XmlEnum("67")] CTeOS = 67
    }

    /// <summary>Environment (tpAmb): 1 production, 2 homologation.</summary>
    public enum TipoAmbiente
    {
        [XmlEnum("1")] Producao = 1,
        [XmlEnum("2")] Homologacao = 2
    }

    /// <summary>Layout version of the services.</summary>
    public enum VersaoServico
    {
        [XmlEnum("4.00")] Versao400 = 400
    }
}
