// Stand-in for the NF-e library's NFe.Classes.Protocolo (written from 006_Single's callers).
using System.Xml.Serialization;
using DFe.Classes.Flags;

namespace NFe.Classes.Protocolo
{
    /// <summary>Authorization protocol of one NF-e.</summary>
    public class protNFe
    {
        [XmlAttribute]
        public string versao { get; set; }

        public infProt infProt { get; set; }
    }

    public class infProt
    {
        public TipoAmbiente tpAmb { get; set; }

        public string verAplic { get; set; }

        public string chNFe { get; set; }

        [XmlIgnore]
        public DateTimeOffset dhRecbto { get; set; }

        [XmlElement("dhRecbto")]
        public string ProxyDhRecbto
        {
            get => dhRecbto.ToString("yyyy-MM-ddTHH:mm:sszzz");
            set => dhRecbto = DateTimeOffset.Parse(value);
        }

        public string nProt { get; set; }

        public string digVal { get; set; }

        public int? cStat { get; set; }

        public string xMotivo { get; set; }
    }
}
