using System.Xml.Serialization;

namespace NFSe.Model;

/// <summary>
/// The cancellation request of the old invoice and the new declaration; Id ("S1") is what the
/// replacement signature references.
/// </summary>
public class SubstituicaoNfse
{
    [XmlAttribute] public string Id { get; set; }

    public PedidoCancelamento Pedido { get; set; }

    public DeclaracaoPrestacaoServico Rps { get; set; }
}
