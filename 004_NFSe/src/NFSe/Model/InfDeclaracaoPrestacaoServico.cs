using System;
using System.Xml.Serialization;

namespace NFSe.Model;

public class InfDeclaracaoPrestacaoServico
{
    private string _id;

    /// <summary>
    /// The signature reference "#A{numero}" names this element, so the Id set on the RPS
    /// (InfRps.Id, "A{numero}") is written here.
    /// </summary>
    [XmlAttribute]
    public string Id
    {
        get => _id ?? Rps?.Id;
        set => _id = value;
    }

    public InfRps Rps { get; set; }

    public DateTime Competencia { get; set; }

    public DadosServico Servico { get; set; }

    public IdentificacaoPrestador Prestador { get; set; }

    public DadosTomador Tomador { get; set; }

    public DadosIntermediario Intermediario { get; set; }

    [XmlIgnore] public Dominio.Enumerations.RegimeEspecialTributacao? RegimeEspecialTributacao { get; set; }

    /// <summary>
    /// Written as its ABRASF code, and only when set.
    /// </summary>
    [XmlElement("RegimeEspecialTributacao")] public string RegimeEspecialTributacaoStr
    {
        get => $"{(int?)RegimeEspecialTributacao}";
        set => RegimeEspecialTributacao = (Dominio.Enumerations.RegimeEspecialTributacao?)int.Parse(value);
    }

    public bool ShouldSerializeRegimeEspecialTributacaoStr()
    {
        return RegimeEspecialTributacao.HasValue;
    }

    [XmlIgnore] public Dominio.Enumerations.OptanteSimplesNacional? OptanteSimplesNacional { get; set; }

    /// <summary>
    /// When unset, OptanteSimplesNacional is written as "2" (no).
    /// </summary>
    [XmlElement("OptanteSimplesNacional")] public string OptanteSimplesNacionalStr
    {
        get => OptanteSimplesNacional.HasValue ? $"{(int)OptanteSimplesNacional.Value}" : "2";
        set => OptanteSimplesNacional = (Dominio.Enumerations.OptanteSimplesNacional?)int.Parse(value);
    }

    [XmlIgnore] public Dominio.Enumerations.IncentivoFiscal? IncentivoFiscal { get; set; }

    /// <summary>
    /// When unset, IncentivoFiscal is written as "2" (no).
    /// </summary>
    [XmlElement("IncentivoFiscal")] public string IncentivoFiscalStr
    {
        get => IncentivoFiscal.HasValue ? $"{(int)IncentivoFiscal.Value}" : "2";
        set => IncentivoFiscal = (Dominio.Enumerations.IncentivoFiscal?)int.Parse(value);
    }
}
