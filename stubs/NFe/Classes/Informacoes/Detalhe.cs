// Stand-in for the NF-e library's item group (det, prod, imposto) (written from 006_Single's callers).
using System.Xml.Serialization;
using NFe.Classes.Informacoes.Detalhe.Tributacao;

namespace NFe.Classes.Informacoes.Detalhe
{
    public class det
    {
        [XmlAttribute]
        public int nItem { get; set; }

        public prod prod { get; set; }

        public imposto imposto { get; set; }
    }

    public class prod
    {
        public string cProd { get; set; }

        public string cEAN { get; set; }

        public string xProd { get; set; }

        public string NCM { get; set; }

        public string CEST { get; set; }

        public int CFOP { get; set; }

        public string uCom { get; set; }

        public decimal qCom { get; set; }

        public decimal vUnCom { get; set; }

        public decimal vProd { get; set; }

        public string cEANTrib { get; set; }

        public string uTrib { get; set; }

        public decimal qTrib { get; set; }

        public decimal vUnTrib { get; set; }

        public decimal? vFrete { get; set; }

        public decimal? vDesc { get; set; }

        public decimal? vOutro { get; set; }

        public IndicadorTotal indTot { get; set; }
    }

    /// <summary>indTot: 0 the item does not make up the total, 1 it does.</summary>
    public enum IndicadorTotal
    {
        [XmlEnum("0")] ValorDoItemNaoCompoeTotalNF = 0,
        [XmlEnum("1")] ValorDoItemCompoeTotalNF = 1
    }
}

namespace NFe.Classes.Informacoes.Detalhe.Tributacao
{
    using global::NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual;
    using global::NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos;
    using global::NFe.Classes.Informacoes.Detalhe.Tributacao.Federal;

    public class imposto
    {
        public decimal? vTotTrib { get; set; }

        public ICMS ICMS { get; set; }

        public IPI? IPI { get; set; }

        public PIS PIS { get; set; }

        public COFINS COFINS { get; set; }
    }

    /// <summary>ICMS of an item: exactly one group, kept as its own element (ICMS00, ICMSSN102, ...).</summary>
    public class ICMS
    {
        [XmlElement("ICMS00", typeof(ICMS00))]
        [XmlElement("ICMS10", typeof(ICMS10))]
        [XmlElement("ICMS20", typeof(ICMS20))]
        [XmlElement("ICMS30", typeof(ICMS30))]
        [XmlElement("ICMS40", typeof(ICMS40))]
        [XmlElement("ICMS51", typeof(ICMS51))]
        [XmlElement("ICMS60", typeof(ICMS60))]
        [XmlElement("ICMS70", typeof(ICMS70))]
        [XmlElement("ICMS90", typeof(ICMS90))]
        [XmlElement("ICMSSN101", typeof(ICMSSN101))]
        [XmlElement("ICMSSN102", typeof(ICMSSN102))]
        [XmlElement("ICMSSN201", typeof(ICMSSN201))]
        [XmlElement("ICMSSN202", typeof(ICMSSN202))]
        [XmlElement("ICMSSN500", typeof(ICMSSN500))]
        [XmlElement("ICMSSN900", typeof(ICMSSN900))]
        public ICMSBasico TipoICMS { get; set; }
    }

    /// <summary>IPI of an item: cEnq and one group (IPITrib or IPINT).</summary>
    public class IPI
    {
        public string cEnq { get; set; }

        [XmlElement("IPITrib", typeof(IPITrib))]
        [XmlElement("IPINT", typeof(IPINT))]
        public IPIBasico TipoIPI { get; set; }
    }

    /// <summary>PIS of an item: one group (PISAliq, PISNT or PISOutr).</summary>
    public class PIS
    {
        [XmlElement("PISAliq", typeof(PISAliq))]
        [XmlElement("PISNT", typeof(PISNT))]
        [XmlElement("PISOutr", typeof(PISOutr))]
        public PISBasico TipoPIS { get; set; }
    }

    /// <summary>COFINS of an item: one group (COFINSAliq, COFINSNT or COFINSOutr).</summary>
    public class COFINS
    {
        [XmlElement("COFINSAliq", typeof(COFINSAliq))]
        [XmlElement("COFINSNT", typeof(COFINSNT))]
        [XmlElement("COFINSOutr", typeof(COFINSOutr))]
        public COFINSBasico TipoCOFINS { get; set; }
    }
}

namespace NFe.Classes.Informacoes.Detalhe.Tributacao.Federal
{
    /// <summary>Base of the IPI groups.</summary>
    public abstract class IPIBasico
    {
        public string CST { get; set; }
    }

    /// <summary>Taxed IPI.</summary>
    public class IPITrib : IPIBasico
    {
        public decimal? vBC { get; set; }

        public decimal? pIPI { get; set; }

        public decimal vIPI { get; set; }
    }

    /// <summary>IPI not taxed.</summary>
    public class IPINT : IPIBasico
    {
    }

    /// <summary>Base of the PIS groups.</summary>
    public abstract class PISBasico
    {
        public string CST { get; set; }
    }

    /// <summary>PIS by rate (CST 01, 02).</summary>
    public class PISAliq : PISBasico
    {
        public decimal vBC { get; set; }

        public decimal pPIS { get; set; }

        public decimal vPIS { get; set; }
    }

    /// <summary>PIS not taxed (CST 04 to 09).</summary>
    public class PISNT : PISBasico
    {
    }

    /// <summary>PIS of other operations (CST 49 to 99), same values as PISAliq.</summary>
    public class PISOutr : PISAliq
    {
    }

    /// <summary>Base of the COFINS groups.</summary>
    public abstract class COFINSBasico
    {
        public string CST { get; set; }
    }

    /// <summary>COFINS by rate (CST 01, 02).</summary>
    public class COFINSAliq : COFINSBasico
    {
        public decimal vBC { get; set; }

        public decimal pCOFINS { get; set; }

        public decimal vCOFINS { get; set; }
    }

    /// <summary>COFINS not taxed (CST 04 to 09).</summary>
    public class COFINSNT : COFINSBasico
    {
    }

    /// <summary>COFINS of other operations (CST 49 to 99), same values as COFINSAliq.</summary>
    public class COFINSOutr : COFINSAliq
    {
    }
}
