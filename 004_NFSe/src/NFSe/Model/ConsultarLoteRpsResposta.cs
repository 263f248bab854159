using System.Collections.Generic;
using System.Xml.Serialization;

namespace NFSe.Model;

[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
public class ConsultarLoteRpsResposta
{
    [XmlIgnore] public SituacaoLote? Situacao { get; set; } = SituacaoLote.NaoRecebido; // a reply without <Situacao> reads as "1", as SituacaoStr writes it

    /// <summary>
    /// When unset, Situacao is written as "1"; parsing a non-numeric value throws.
    /// </summary>
    [XmlElement("Situacao")] public string SituacaoStr
    {
        get => Situacao.HasValue ? $"{(int)Situacao.Value}" : "1";
        set => Situacao = (SituacaoLote?)(int.Parse(value));
    }

    public ListaNfse ListaNfse { get; set; }

    public List<MensagemRetorno> ListaMensagemRetorno { get; set; }

    /// <summary>
    /// Messages that apply to the lot, each naming the RPS it concerns; that identification is not read.
    /// </summary>
    public List<MensagemRetorno> ListaMensagemRetornoLote { get; set; }
}
