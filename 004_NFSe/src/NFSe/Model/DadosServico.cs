/*
 * Service section of a declaration; each enum field is exposed to XmlSerializer as its integer
 * code through a string wrapper property, while the enum property itself is ignored.
 */
using System.Xml.Serialization;

namespace NFSe.Model;

public class DadosServico
{
    public ValoresServico Valores { get; set; }

    [XmlIgnore] public IssRetido? IssRetido { get; set; }

    [XmlElement("IssRetido")] public string IssRetidoStr
    {
        // A null IssRetido is written as "2"; otherwise the enum's integer value is written as
        // text.
        get => IssRetido.HasValue ? $"{(int)IssRetido.Value}" : "2";
        // Reading uses int.Parse, so non-numeric text throws FormatException, and any integer is
        // cast even if no enum member has that value; the other wrappers read the same way.
        set => IssRetido = (IssRetido?)(int.Parse(value));
    }

    [XmlIgnore] public ResponsavelRetencao? ResponsavelRetencao { get; set; }

    /// <summary>
    /// Leaves ResponsavelRetencao out of the XML when it is unset, so the getter's "1" fallback is
    /// not written in that case.
    /// </summary>
    public bool ShouldSerializeResponsavelRetencaoStr()
    {
        return ResponsavelRetencao.HasValue;
    }

    [XmlElement("ResponsavelRetencao")] public string ResponsavelRetencaoStr
    {
        get => ResponsavelRetencao.HasValue ? $"{(int)ResponsavelRetencao.Value}" : "1";
        set => ResponsavelRetencao = (ResponsavelRetencao?)(int.Parse(value));
    }

    public string ItemListaServico { get; set; }

    public string CodigoCnae { get; set; }

    public string CodigoTributacaoMunicipio { get; set; }

    public string Discriminacao { get; set; }

    public int? CodigoMunicipio { get; set; }

    [XmlIgnore] public ExigibilidadeIss? ExigibilidadeISS { get; set; }

    [XmlElement("ExigibilidadeISS")]
    public string ExigibilidadeISSStr
    {
        // The getter falls back to "1" when ExigibilidadeISS is null.
        get => ExigibilidadeISS.HasValue ? $"{(int)ExigibilidadeISS.Value}" : "1";
        set => ExigibilidadeISS = (ExigibilidadeIss?)(int.Parse(value));
    }

    public bool ShouldSerializeExigibilidadeISS()
    {
        return ExigibilidadeISS.HasValue;
    }

    public int? MunicipioIncidencia { get; set; }

    /// <summary>
    /// MunicipioIncidencia is written only when it has a value.
    /// </summary>
    public bool ShouldSerializeMunicipioIncidencia()
    {
        return MunicipioIncidencia.HasValue;
    }
}
