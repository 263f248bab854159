using System.Xml.Serialization;

namespace NFSe.Model;

/// <summary>
/// Id ("P1") is what the cancellation signature references.
/// </summary>
public class InfPedidoCancelamento
{
    [XmlAttribute] public string Id { get; set; }

    public IdentificacaoNfse IdentificacaoNfse { get; set; }

    [XmlIgnore] public CodigoCancelamentoNfse? CodigoCancelamento { get; set; }

    /// <summary>
    /// When unset, CodigoCancelamento is written as "1".
    /// </summary>
    [XmlElement("CodigoCancelamento")] public string CodigoCancelamentoStr
    {
        get => CodigoCancelamento.HasValue ? $"{(int)CodigoCancelamento.Value}" : "1";
        set => CodigoCancelamento = (CodigoCancelamentoNfse?)int.Parse(value);
    }
}
