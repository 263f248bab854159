/*
 * Root element in the ABRASF namespace that wraps a single Nfse.
 */
using System.Xml.Serialization;

namespace NFSe.Model;

[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
public class CompNfse
{
    public Nfse Nfse { get; set; }
}
