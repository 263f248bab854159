// Stand-in for the NF-e library's ICMS groups (written from 006_Single's callers).
using System.Xml.Serialization;
using NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos;

namespace NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos
{
    /// <summary>Base of every ICMS group. The groups carry their code as CST or CSOSN.</summary>
    public abstract class ICMSBasico
    {
    }

    /// <summary>ICMS CST (regime normal).</summary>
    public enum Csticms
    {
        [XmlEnum("00")] Cst00 = 0,
        [XmlEnum("02")] Cst02 = 2,
        [XmlEnum("10")] Cst10 = 10,
        [XmlEnum("15")] Cst15 = 15,
        [XmlEnum("20")] Cst20 = 20,
        [XmlEnum("30")] Cst30 = 30,
        [XmlEnum("40")] Cst40 = 40,
        [XmlEnum("41")] Cst41 = 41,
        [XmlEnum("50")] Cst50 = 50,
        [XmlEnum("51")] Cst51 = 51,
        [XmlEnum("53")] Cst53 = 53,
        [XmlEnum("60")] Cst60 = 60,
        [XmlEnum("61")] Cst61 = 61,
        [XmlEnum("70")] Cst70 = 70,
        [XmlEnum("90")] Cst90 = 90,
        // CST of the sharing (partilha) and pass-on (repasse) groups, which this stand-in has no group for.
        CstPart10 = 110,
        /// <summary>
        /// CstRep41, like CstPart10, CstRep60 and CstPart90, has no XmlEnum, so XmlSerializer
        /// writes it under its member name (such as "CstRep41") instead of a two-digit code. The
        /// library gives these members two-digit XmlEnum codes instead.
        /// </summary>
        CstRep41 = 141,
        CstRep60 = 160,
        CstPart90 = 190
    }

    /// <summary>ICMS CSOSN (Simples Nacional).</summary>
    public enum Csosnicms
    {
        [XmlEnum("101")] Csosn101 = 101,
        [XmlEnum("102")] Csosn102 = 102,
        [XmlEnum("103")] Csosn103 = 103,
        [XmlEnum("201")] Csosn201 = 201,
        [XmlEnum("202")] Csosn202 = 202,
        [XmlEnum("203")] Csosn203 = 203,
        [XmlEnum("300")] Csosn300 = 300,
        [XmlEnum("400")] Csosn400 = 400,
        [XmlEnum("500")] Csosn500 = 500,
        [XmlEnum("900")] Csosn900 = 900
    }

    /// <summary>modBC: how the ICMS base is found.</summary>
    public enum DeterminacaoBaseIcms
    {
        [XmlEnum("0")] DbiMargemValorAgregado = 0,
        [XmlEnum("1")] DbiPauta = 1,
        [XmlEnum("2")] DbiPrecoTabeladoMax = 2,
        [XmlEnum("3")] DbiValorOperacao = 3
    }

    /// <summary>modBCST: how the ICMS ST base is found.</summary>
    public enum DeterminacaoBaseIcmsSt
    {
        [XmlEnum("0")] DbisPrecoTabelado = 0,
        [XmlEnum("1")] DbisListaNegativa = 1,
        [XmlEnum("2")] DbisListaPositiva = 2,
        [XmlEnum("3")] DbisListaNeutra = 3,
        [XmlEnum("4")] DbisMargemValorAgregado = 4,
        [XmlEnum("5")] DbisPauta = 5,
        [XmlEnum("6")] DbisValordaOperacao = 6
    }
}

namespace NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual
{
    public class ICMS00 : ICMSBasico
    {
        public Csticms CST { get; set; }
        public DeterminacaoBaseIcms modBC { get; set; }
        public decimal vBC { get; set; }
        public decimal pICMS { get; set; }
        public decimal vICMS { get; set; }
    }

    public class ICMS10 : ICMSBasico
    {
        public Csticms CST { get; set; }
        public DeterminacaoBaseIcms modBC { get; set; }
        public decimal vBC { get; set; }
        public decimal pICMS { get; set; }
        public decimal vICMS { get; set; }
        public DeterminacaoBaseIcmsSt modBCST { get; set; }
        public decimal? pMVAST { get; set; }
        public decimal? pRedBCST { get; set; }
        public decimal vBCST { get; set; }
        public decimal pICMSST { get; set; }
        public decimal vICMSST { get; set; }
    }

    public class ICMS20 : ICMSBasico
    {
        public Csticms CST { get; set; }
        public DeterminacaoBaseIcms modBC { get; set; }
        public decimal pRedBC { get; set; }
        public decimal vBC { get; set; }
        public decimal pICMS { get; set; }
        public decimal vICMS { get; set; }
    }

    public class ICMS30 : ICMSBasico
    {
        public Csticms CST { get; set; }
        public DeterminacaoBaseIcmsSt modBCST { get; set; }
        public decimal? pMVAST { get; set; }
        public decimal? pRedBCST { get; set; }
        public decimal vBCST { get; set; }
        public decimal pICMSST { get; set; }
        public decimal vICMSST { get; set; }
    }

    /// <summary>CST 40, 41 and 50 (exempt, not taxed, suspended).</summary>
    public class ICMS40 : ICMSBasico
    {
        public Csticms CST { get; set; }
    }

    public class ICMS51 : ICMSBasico
    {
        public Csticms CST { get; set; }
        public DeterminacaoBaseIcms? modBC { get; set; }
        public decimal? pRedBC { get; set; }
        public decimal? vBC { get; set; }
        public decimal? pICMS { get; set; }
        public decimal? vICMSOp { get; set; }
        public decimal? pDif { get; set; }
        public decimal? vICMSDif { get; set; }
        public decimal? vICMS { get; set; }
    }

    public class ICMS60 : ICMSBasico
    {
        public Csticms CST { get; set; }
        public decimal? vBCSTRet { get; set; }
        public decimal? pST { get; set; }
        public decimal? vICMSSTRet { get; set; }
    }

    public class ICMS70 : ICMSBasico
    {
        public Csticms CST { get; set; }
        public DeterminacaoBaseIcms modBC { get; set; }
        public decimal pRedBC { get; set; }
        public decimal vBC { get; set; }
        public decimal pICMS { get; set; }
        public decimal vICMS { get; set; }
        public DeterminacaoBaseIcmsSt modBCST { get; set; }
        public decimal? pMVAST { get; set; }
        public decimal? pRedBCST { get; set; }
        public decimal vBCST { get; set; }
        public decimal? vBCFCPST { get; set; }
        public decimal pICMSST { get; set; }
        public decimal vICMSST { get; set; }
    }

    public class ICMS90 : ICMSBasico
    {
        public Csticms CST { get; set; }
        public DeterminacaoBaseIcms? modBC { get; set; }
        public decimal? vBC { get; set; }
        public decimal? pRedBC { get; set; }
        public decimal? pICMS { get; set; }
        public decimal? vICMS { get; set; }
        public DeterminacaoBaseIcmsSt? modBCST { get; set; }
        public decimal? pMVAST { get; set; }
        public decimal? pRedBCST { get; set; }
        public decimal? vBCST { get; set; }
        public decimal? vBCFCPST { get; set; }
        public decimal? pICMSST { get; set; }
        public decimal? vICMSST { get; set; }
    }

    public class ICMSSN101 : ICMSBasico
    {
        public Csosnicms CSOSN { get; set; }
        public decimal pCredSN { get; set; }
        public decimal vCredICMSSN { get; set; }
    }

    /// <summary>CSOSN 102, 103, 300 and 400 (no credit).</summary>
    public class ICMSSN102 : ICMSBasico
    {
        public Csosnicms CSOSN { get; set; }
    }

    public class ICMSSN201 : ICMSBasico
    {
        public Csosnicms CSOSN { get; set; }
        public DeterminacaoBaseIcmsSt modBCST { get; set; }
        public decimal? pMVAST { get; set; }
        public decimal? pRedBCST { get; set; }
        public decimal vBCST { get; set; }
        public decimal pICMSST { get; set; }
        public decimal vICMSST { get; set; }
        public decimal pCredSN { get; set; }
        public decimal vCredICMSSN { get; set; }
    }

    public class ICMSSN202 : ICMSBasico
    {
        public Csosnicms CSOSN { get; set; }
        public DeterminacaoBaseIcmsSt modBCST { get; set; }
        public decimal? pMVAST { get; set; }
        public decimal? pRedBCST { get; set; }
        public decimal vBCST { get; set; }
        public decimal pICMSST { get; set; }
        public decimal vICMSST { get; set; }
    }

    public class ICMSSN500 : ICMSBasico
    {
        public Csosnicms CSOSN { get; set; }
        public decimal? vBCSTRet { get; set; }
        public decimal? pST { get; set; }
        public decimal? vICMSSubstituto { get; set; }
        public decimal? vICMSSTRet { get; set; }
    }

    public class ICMSSN900 : ICMSBasico
    {
        public Csosnicms CSOSN { get; set; }
        public DeterminacaoBaseIcms? modBC { get; set; }
        public decimal? vBC { get; set; }
        public decimal? pRedBC { get; set; }
        public decimal? pICMS { get; set; }
        public decimal? vICMS { get; set; }
        public DeterminacaoBaseIcmsSt? modBCST { get; set; }
        public decimal? pMVAST { get; set; }
        public decimal? pRedBCST { get; set; }
        public decimal? vBCST { get; set; }
        public decimal? pICMSST { get; set; }
        public decimal? vICMSST { get; set; }
        public decimal? pCredSN { get; set; }
        public decimal? vCredICMSSN { get; set; }
    }
}
