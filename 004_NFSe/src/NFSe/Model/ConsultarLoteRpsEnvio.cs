/*
 * Root of a lot query: the provider identification and the protocol returned when the lot was
 * sent.
 */
using System.Xml.Serialization;

namespace NFSe.Model;

[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
public class ConsultarLoteRpsEnvio
{
    public IdentificacaoPrestador Prestador { get; set; }

    public string Protocolo { get; set; }
}
