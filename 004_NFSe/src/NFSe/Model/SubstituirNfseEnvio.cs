/*
 * Root of the replacement request, written under the ABRASF nfse.xsd namespace.
 */
using System.Xml.Serialization;

namespace NFSe.Model;

[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
public class SubstituirNfseEnvio
{
    public SubstituicaoNfse SubstituicaoNfse { get; set; }
}
