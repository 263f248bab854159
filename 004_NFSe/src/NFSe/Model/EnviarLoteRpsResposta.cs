/*
 * Reply to a lot submission: lot number, receipt time, the protocol used by later queries, and any
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NFSe.Model;

[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
public class EnviarLoteRpsResposta
{
    /// <summary>
    /// A plain int, so a reply without it reads as 0.
    /// </summary>
    public int NumeroLote { get; set; }

    public DateTime? DataRecebimento { get; set; }

    public string Protocolo { get; set; }

    public List<MensagemRetorno> ListaMensagemRetorno { get; set; }
}
