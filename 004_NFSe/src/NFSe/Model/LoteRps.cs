using System.Collections.Generic;
using System.Xml.Serialization;

namespace NFSe.Model;

/// <summary>
/// The lot sent by EnviarLoteRps; Id ("L{NumeroLote}") is what the lot signature references.
/// </summary>
public class LoteRps
{
    [XmlAttribute] public string Id { get; set; }

    [XmlAttribute("versao")] public string Versao { get; set; }

    public int NumeroLote { get; set; }

    public CpfCnpj CpfCnpj { get; set; }

    public string InscricaoMunicipal { get; set; }

    public int QuantidadeRps { get; set; }

    public List<Rps> ListaRps { get; set; }
}
