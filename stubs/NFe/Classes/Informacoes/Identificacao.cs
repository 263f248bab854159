// Stand-in for the NF-e library's identification group (ide) and its code lists (written from 006_Single's callers).
using System.Xml.Serialization;
using DFe.Classes.Entidades;
using DFe.Classes.Flags;
using NFe.Classes.Informacoes.Identificacao.Tipos;

namespace NFe.Classes.Informacoes.Identificacao
{
    public class ide
    {
        public Estado cUF { get; set; }

        public string cNF { get; set; }

        public string natOp { get; set; }

        /// <summary>Payment indicator of the header (older layouts); left out when null.</summary>
        public IndicadorPagamentoDetalhePagamento? indPag { get; set; }

        public ModeloDocumento mod { get; set; }

        public int serie { get; set; }

        public long nNF { get; set; }

        [XmlIgnore]
        public DateTimeOffset dhEmi { get; set; }

        [XmlElement("dhEmi")]
        public string ProxyDhEmi
        {
            get => dhEmi.ToString("yyyy-MM-ddTHH:mm:sszzz");
            set => dhEmi = DateTimeOffset.Parse(value);
        }

        [XmlIgnore]
        public DateTimeOffset? dhSaiEnt { get; set; }

        [XmlElement("dhSaiEnt")]
        public string? ProxyDhSaiEnt
        {
            get => dhSaiEnt?.ToString("yyyy-MM-ddTHH:mm:sszzz");
            set => dhSaiEnt = string.IsNullOrEmpty(value) ? null : DateTimeOffset.Parse(value);
        }

        public TipoNFe tpNF { get; set; }

        public DestinoOperacao? idDest { get; set; }

        public long cMunFG { get; set; }

        public TipoImpressao tpImp { get; set; }

        public TipoEmissao tpEmis { get; set; }

        /// <summary>Check digit of the access key, set by ExtNFe.Assina.</summary>
        public int cDV { get; set; }

        public TipoAmbiente tpAmb { get; set; }

        public FinalidadeNFe finNFe { get; set; }

        public ConsumidorFinal? indFinal { get; set; }

        public PresencaComprador? indPres { get; set; }

        public ProcessoEmissao procEmi { get; set; }

        public string verProc { get; set; }

        /// <summary>Contingency entry time; written only when set.</summary>
        [XmlIgnore]
        public DateTimeOffset dhCont { get; set; }

        [XmlElement("dhCont")]
        public string? ProxyDhCont
        {
            get => dhCont == default ? null : dhCont.ToString("yyyy-MM-ddTHH:mm:sszzz");
            set => dhCont = string.IsNullOrEmpty(value) ? default : DateTimeOffset.Parse(value);
        }

        public string xJust { get; set; }

        [XmlElement("NFref")]
        public List<NFref>? NFref { get; set; }
    }

    /// <summary>Referenced document: an access key or a model 1/2 paper note.</summary>
    public class NFref
    {
        public string refNFe { get; set; }

        public refNF? refNF { get; set; }
    }

    public class refNF
    {
        public Estado cUF { get; set; }

        public string AAMM { get; set; }

        public string CNPJ { get; set; }

        public refMod mod { get; set; }

        public int serie { get; set; }

        public int nNF { get; set; }
    }
}

namespace NFe.Classes.Informacoes.Identificacao.Tipos
{
    /// <summary>tpNF: 0 entry, 1 exit.</summary>
    public enum TipoNFe
    {
        [XmlEnum("0")] tnEntrada = 0,
        [XmlEnum("1")] tnSaida = 1
    }

    /// <summary>idDest: 1 internal, 2 interstate, 3 abroad.</summary>
    public enum DestinoOperacao
    {
        [XmlEnum("1")] doInterna = 1,
        [XmlEnum("2")] doInterestadual = 2,
        [XmlEnum("3")] doExterior = 3
    }

    /// <summary>tpImp: DANFE format.</summary>
    public enum TipoImpressao
    {
        [XmlEnum("0")] tiSemGeracao = 0,
        [XmlEnum("1")] tiRetrato = 1,
        [XmlEnum("2")] tiPaisagem = 2,
        [XmlEnum("3")] tiSimplificado = 3,
        [XmlEnum("4")] tiNFCe = 4,
        [XmlEnum("5")] tiMsgEletronica = 5
    }

    /// <summary>tpEmis: emission type (1 normal, the others contingencies).</summary>
    public enum TipoEmissao
    {
        [XmlEnum("1")] teNormal = 1,
        [XmlEnum("2")] teFSIA = 2,
        [XmlEnum("4")] teEPEC = 4,
        [XmlEnum("5")] teFSDA = 5,
        [XmlEnum("6")] teSVCAN = 6,
        [XmlEnum("7")] teSVCRS = 7,
        [XmlEnum("9")] teOffLine = 9
    }

    /// <summary>finNFe: 1 normal, 2 complementary, 3 adjustment, 4 return.</summary>
    public enum FinalidadeNFe
    {
        [XmlEnum("1")] fnNormal = 1,
        [XmlEnum("2")] fnComplementar = 2,
        [XmlEnum("3")] fnAjuste = 3,
        [XmlEnum("4")] fnDevolucao = 4
    }

    /// <summary>indFinal: 0 normal, 1 final consumer.</summary>
    public enum ConsumidorFinal
    {
        [XmlEnum("0")] cfNao = 0,
        [XmlEnum("1")] cfConsumidorFinal = 1
    }

    /// <summary>indPres: buyer presence.</summary>
    public enum PresencaComprador
    {
        [XmlEnum("0")] pcNao = 0,
        [XmlEnum("1")] pcPresencial = 1,
        [XmlEnum("2")] pcInternet = 2,
        [XmlEnum("3")] pcTeleatendimento = 3,
        [XmlEnum("4")] pcEntregaDomicilio = 4,
        [XmlEnum("5")] pcPresencialForaEstabelecimento = 5,
        [XmlEnum("9")] pcOutros = 9
    }

    /// <summary>procEmi: emission process.</summary>
    public enum ProcessoEmissao
    {
        [XmlEnum("0")] peAplicativoContribuinte = 0,
        [XmlEnum("1")] peAvulsaFisco = 1,
        [XmlEnum("2")] peAvulsaContribuinte = 2,
        [XmlEnum("3")] peContribuinteAplicativoFisco = 3
    }

    /// <summary>Model of a referenced paper note.</summary>
    public enum refMod
    {
        [XmlEnum("01")] modelo01 = 1,
        [XmlEnum("02")] modelo02 = 2
    }

    /// <summary>Payment indicator: 0 in cash, 1 in instalments.</summary>
    public enum IndicadorPagamentoDetalhePagamento
    {
        [XmlEnum("0")] ipDetPgVista = 0,
        [XmlEnum("1")] ipDetPgPrazo = 1
    }
}
