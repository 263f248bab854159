/*
 * Root of a cancellation reply in the ABRASF namespace: the cancellation result plus any returned
 * messages.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NFSe.Model;

[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
public class CancelarNfseResposta
{
    public RetCancelamento RetCancelamento { get; set; }

    public List<MensagemRetorno> ListaMensagemRetorno { get; set; }
}
