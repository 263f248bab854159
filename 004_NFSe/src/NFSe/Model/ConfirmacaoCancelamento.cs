/*
 * Confirmation of a cancellation: Id attribute, the order confirmed and an optional timestamp.
 */
using System;
using System.Xml.Serialization;

namespace NFSe.Model;

public class ConfirmacaoCancelamento
{
    [XmlAttribute] public string Id { get; set; }

    public PedidoCancelamento Pedido { get; set; }

    public DateTime? DataHora { get; set; }
}
