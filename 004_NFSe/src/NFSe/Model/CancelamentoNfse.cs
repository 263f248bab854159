/*
 * Cancellation record: version attribute, the confirmation, and a raw XML node kept in Signature
 * through XmlAnyElement.
 */
using System.Xml;
using System.Xml.Serialization;

namespace NFSe.Model;

public class CancelamentoNfse
{
    [XmlAttribute] public string versao { get; set; }

    public ConfirmacaoCancelamento Confirmacao { get; set; }

    [XmlAnyElement("")] public XmlNode Signature { get; set; }
}
