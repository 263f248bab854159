/*
 * Root of a cancellation request in the ABRASF namespace, wrapping one cancellation order.
 */
using System.Xml.Serialization;

namespace NFSe.Model;

[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
public class CancelarNfseEnvio
{
    public PedidoCancelamento Pedido { get; set; }
}
