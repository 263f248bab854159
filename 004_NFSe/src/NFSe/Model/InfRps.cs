using System;
using System.Xml.Serialization;

namespace NFSe.Model;

public class InfRps
{
    /// <summary>
    /// "A{numero}"; written on the enclosing InfDeclaracaoPrestacaoServico, the element the
    /// signature signs, so the document holds it once.
    /// </summary>
    [XmlIgnore] public string Id { get; set; }

    public IdentificacaoRps IdentificacaoRps { get; set; }

    public DateTime DataEmissao { get; set; }

    [XmlIgnore] public StatusRps? Status { get; set; }

    /// <summary>
    /// When unset, Status is written as "1" (normal).
    /// </summary>
    [XmlElement("Status")] public string StatusStr
    {
        get => Status.HasValue ? $"{(int)Status.Value}" : "1";
        set => Status = (StatusRps?)int.Parse(value);
    }
}
