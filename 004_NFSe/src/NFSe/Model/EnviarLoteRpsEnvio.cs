/*
 * Root of a lot submission in the ABRASF namespace: the lot and a raw Signature element kept
 * through XmlAnyElement.
 */
using System.Xml;
using System.Xml.Serialization;

namespace NFSe.Model;

[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
public class EnviarLoteRpsEnvio
{
    public LoteRps LoteRps { get; set; }

    [XmlAnyElement("")] public XmlNode Signature { get; set; }
}
