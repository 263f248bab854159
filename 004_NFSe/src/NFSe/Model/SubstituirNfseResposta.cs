using System.Collections.Generic;
using System.Xml.Serialization;

namespace NFSe.Model;

/// <summary>
/// On rejection the reply fills ListaMensagemRetorno instead of RetSubstituicao.
/// </summary>
[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
public class SubstituirNfseResposta
{
    public RetSubstituicao RetSubstituicao { get; set; }

    public List<MensagemRetorno> ListaMensagemRetorno { get; set; }
}
