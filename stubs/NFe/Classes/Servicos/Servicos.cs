// Stand-in for the NF-e library's service messages (replies of SEFAZ) (written from 006_Single's callers).
using System.Xml.Serialization;
using DFe.Classes.Entidades;
using DFe.Classes.Flags;
using NFe.Classes.Protocolo;
using NFe.Classes.Servicos.Evento;
using NFe.Classes.Servicos.Tipos;
using NFe.Classes;

namespace NFe.Classes.Retorno
{
    /// <summary>Reply of the service status query.</summary>
    public class retConsStatServ
    {
        public TipoAmbiente tpAmb { get; set; }
        public string verAplic { get; set; }
        public int cStat { get; set; }
        public string xMotivo { get; set; }
        public Estado cUF { get; set; }
        public DateTime dhRecbto { get; set; }
        public int tMed { get; set; }
    }
}

namespace NFe.Classes.Servicos.Tipos
{
    /// <summary>indSinc: 0 asynchronous lot (receipt, then query), 1 synchronous.</summary>
    public enum indSinc
    {
        [XmlEnum("0")] Assincrono = 0,
        [XmlEnum("1")] Sincrono = 1
    }

    /// <summary>tpEvento: event codes of the layout.</summary>
    public enum TipoEvento
    {
        [XmlEnum("110110")] CartaCorrecao = 110110,
        [XmlEnum("110111")] Cancelamento = 110111,
        [XmlEnum("210200")] ConfirmacaoOperacao = 210200,
        [XmlEnum("210210")] CienciaOperacao = 210210,
        [XmlEnum("210220")] DesconhecimentoOperacao = 210220,
        [XmlEnum("210240")] OperacaoNaoRealizada = 210240
    }
}

namespace NFe.Classes.Servicos.Autorizacao
{
    /// <summary>Reply to a lot sent for authorization.</summary>
    public class retEnviNFe
    {
        public TipoAmbiente tpAmb { get; set; }
        public string verAplic { get; set; }
        public int cStat { get; set; }
        public string xMotivo { get; set; }
        public Estado cUF { get; set; }
        public DateTime dhRecbto { get; set; }
        /// <summary>Receipt of an asynchronous lot.</summary>
        public infRec? infRec { get; set; }
        /// <summary>Protocol of a synchronous lot.</summary>
        public protNFe? protNFe { get; set; }
    }

    public class infRec
    {
        public string nRec { get; set; }
        public int tMed { get; set; }
    }

    /// <summary>Reply to the query of a lot receipt.</summary>
    public class retConsReciNFe
    {
        public TipoAmbiente tpAmb { get; set; }
        public string verAplic { get; set; }
        public string nRec { get; set; }
        public int cStat { get; set; }
        public string xMotivo { get; set; }
        public Estado cUF { get; set; }
        public DateTime dhRecbto { get; set; }
        public List<protNFe> protNFe { get; set; } = new();
    }
}

namespace NFe.Classes.Servicos.Evento
{
    /// <summary>Reply to an event lot.</summary>
    public class retEnvEvento
    {
        public long idLote { get; set; }
        public TipoAmbiente tpAmb { get; set; }
        public string verAplic { get; set; }
        public Estado cOrgao { get; set; }
        public int cStat { get; set; }
        public string xMotivo { get; set; }
        public List<retEvento> retEvento { get; set; } = new();
    }

    /// <summary>Reply to one event the application sent.</summary>
    public class retEvento
    {
        [XmlAttribute]
        public string versao { get; set; }

        public infEventoRet infEvento { get; set; }
    }

    /// <summary>Registration of an event by SEFAZ.</summary>
    public class infEventoRet
    {
        public TipoAmbiente tpAmb { get; set; }
        public string verAplic { get; set; }
        public Estado cOrgao { get; set; }
        public int cStat { get; set; }
        public string xMotivo { get; set; }
        public string chNFe { get; set; }
        public TipoEvento tpEvento { get; set; }
        public string xEvento { get; set; }
        public int nSeqEvento { get; set; }
        public string CNPJDest { get; set; }
        public string CPFDest { get; set; }
        public string emailDest { get; set; }
        public DateTime dhRegEvento { get; set; }
        public string nProt { get; set; }
    }
}

namespace NFe.Classes.Servicos.Inutilizacao
{
    /// <summary>Reply to a number-range voiding (inutilização).</summary>
    public class retInutNFe
    {
        [XmlAttribute]
        public string versao { get; set; }

        public infInut infInut { get; set; }
    }

    public class infInut
    {
        [XmlAttribute]
        public string Id { get; set; }
        public TipoAmbiente tpAmb { get; set; }
        public string verAplic { get; set; }
        public int cStat { get; set; }
        public string xMotivo { get; set; }
        public Estado cUF { get; set; }
        public int ano { get; set; }
        public string CNPJ { get; set; }
        public ModeloDocumento mod { get; set; }
        public int serie { get; set; }
        public int nNFIni { get; set; }
        public int nNFFin { get; set; }
        public DateTime dhRecbto { get; set; }
        public string nProt { get; set; }
    }
}

namespace NFe.Classes.Servicos.ConsultaGtin
{
    /// <summary>Reply to a GTIN query (9490 = found).</summary>
    public class retConsGTIN
    {
        public int cStat { get; set; }
        public string xMotivo { get; set; }
        public string GTIN { get; set; }
        public string xProd { get; set; }
        public string NCM { get; set; }
        public string CEST { get; set; }
    }
}

namespace NFe.Classes.Servicos.DistribuicaoDFe
{
    /// <summary>Reply to a distribution (DF-e of interest) query.</summary>
    public class retDistDFeInt
    {
        public TipoAmbiente tpAmb { get; set; }
        public string verAplic { get; set; }
        public int cStat { get; set; }
        public string xMotivo { get; set; }
        public DateTime dhResp { get; set; }
        public string ultNSU { get; set; }
        public string maxNSU { get; set; }
        public List<docZip> loteDistDFeInt { get; set; } = new();
    }

    /// <summary>One distributed document: GZip bytes of its XML and, for a full NF-e, the parsed nfeProc.</summary>
    public class docZip
    {
        public string NSU { get; set; }
        public string schema { get; set; }
        public byte[] XmlNfe { get; set; }
        public nfeProc? NfeProc { get; set; }
    }
}

namespace NFe.Classes.Servicos.DistribuicaoDFe.Schemas
{
    /// <summary>Summary of an NF-e issued to the company.</summary>
    [XmlRoot("resNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class resNFe
    {
        [XmlAttribute]
        public string versao { get; set; }
        public string chNFe { get; set; }
        public string CNPJ { get; set; }
        public string xNome { get; set; }
        public DateTime dhEmi { get; set; }
        public decimal vNF { get; set; }
        public string nProt { get; set; }
    }

    /// <summary>An event with its registration.</summary>
    [XmlRoot("procEventoNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class procEventoNFe
    {
        [XmlAttribute]
        public string versao { get; set; }
        public evento evento { get; set; }
        public retEvento retEvento { get; set; }
    }

    public class evento
    {
        [XmlAttribute]
        public string versao { get; set; }
        public infEventoEnv infEvento { get; set; }
    }

    /// <summary>The event as sent.</summary>
    public class infEventoEnv
    {
        public string chNFe { get; set; }
        public TipoEvento tpEvento { get; set; }
        public int nSeqEvento { get; set; }
    }

    /// <summary>Registration of a distributed event.</summary>
    public class retEvento
    {
        [XmlAttribute]
        public string versao { get; set; }
        public infEventoRet infEvento { get; set; }
    }
}
