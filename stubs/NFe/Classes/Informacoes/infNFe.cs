// Stand-in for the NF-e library's infNFe and its groups (written from 006_Single's callers).
using System.Xml.Serialization;
using NFe.Classes.Informacoes.Cobranca;
using NFe.Classes.Informacoes.Destinatario;
using NFe.Classes.Informacoes.Detalhe;
using NFe.Classes.Informacoes.Emitente;
using NFe.Classes.Informacoes.Identificacao;
using NFe.Classes.Informacoes.Identificacao.Tipos;
using NFe.Classes.Informacoes.Observacoes;
using NFe.Classes.Informacoes.Pagamento;
using NFe.Classes.Informacoes.Total;
using NFe.Classes.Informacoes.Transporte;

namespace NFe.Classes.Informacoes
{
    public class infNFe
    {
        [XmlAttribute]
        public string versao { get; set; }

        /// <summary>"NFe" + the 44-digit access key; set by ExtNFe.Assina.</summary>
        [XmlAttribute]
        public string Id { get; set; }

        public ide ide { get; set; }

        public emit emit { get; set; }

        public dest? dest { get; set; }

        [XmlElement("autXML")]
        public List<autXML> autXML { get; set; }

        [XmlElement("det")]
        public List<det> det { get; set; } = new();

        public total total { get; set; }

        public transp transp { get; set; }

        public cobr? cobr { get; set; }

        [XmlElement("pag")]
        public List<pag>? pag { get; set; }

        public infAdic? infAdic { get; set; }
    }

    /// <summary>Party allowed to download the XML.</summary>
    public class autXML
    {
        public string CNPJ { get; set; }

        public string CPF { get; set; }
    }
}

namespace NFe.Classes.Informacoes.Cobranca
{
    public class cobr
    {
        public fat? fat { get; set; }

        [XmlElement("dup")]
        public List<dup>? dup { get; set; }
    }

    public class fat
    {
        public string nFat { get; set; }

        public decimal vOrig { get; set; }

        public decimal vDesc { get; set; }

        public decimal vLiq { get; set; }
    }

    public class dup
    {
        public string nDup { get; set; }

        [XmlElement(DataType = "date")]
        public DateTime? dVenc { get; set; }

        public decimal vDup { get; set; }
    }
}

namespace NFe.Classes.Informacoes.Pagamento
{
    public class pag
    {
        [XmlElement("detPag")]
        public List<detPag>? detPag { get; set; }

        public decimal? vTroco { get; set; }
    }

    public class detPag
    {
        public IndicadorPagamentoDetalhePagamento? indPag { get; set; }

        public FormaPagamento tPag { get; set; }

        public decimal vPag { get; set; }

        public card? card { get; set; }
    }

    public class card
    {
        public TipoIntegracaoPagamento tpIntegra { get; set; }

        public string CNPJ { get; set; }

        public BandeiraCartao tBand { get; set; }

        public string cAut { get; set; }
    }

    /// <summary>tPag: payment means. The numeric value is the layout code.</summary>
    public enum FormaPagamento
    {
        [XmlEnum("01")] fpDinheiro = 1,
        [XmlEnum("02")] fpCheque = 2,
        [XmlEnum("03")] fpCartaoCredito = 3,
        [XmlEnum("04")] fpCartaoDebito = 4,
        [XmlEnum("05")] fpCreditoEmLoja = 5,
        [XmlEnum("10")] fpValeAlimentacao = 10,
        [XmlEnum("11")] fpValeRefeicao = 11,
        [XmlEnum("12")] fpValePresente = 12,
        [XmlEnum("13")] fpValeCombustivel = 13,
        [XmlEnum("15")] fpBoletoBancario = 15,
        [XmlEnum("16")] fpDepositoBancario = 16,
        [XmlEnum("17")] fpPagamentoInstantaneoPIX = 17,
        [XmlEnum("18")] fpTransferenciaBancaria = 18,
        [XmlEnum("19")] fpProgramadefidelidade = 19,
        [XmlEnum("20")] fpPagamentoInstantaneoPIXEstatico = 20,
        [XmlEnum("90")] fpSemPagamento = 90,
        [XmlEnum("99")] fpOutro = 99
    }

    /// <summary>tBand: card brand. The numeric value is the layout code.</summary>
    public enum BandeiraCartao
    {
        [XmlEnum("01")] bcVisa = 1,
        [XmlEnum("02")] bcMasterCard = 2,
        [XmlEnum("03")] bcAmericanExpress = 3,
        [XmlEnum("04")] bcSorocred = 4,
        [XmlEnum("05")] bcDinersClub = 5,
        [XmlEnum("06")] bcElo = 6,
        [XmlEnum("07")] bcHipercard = 7,
        [XmlEnum("08")] bcAura = 8,
        [XmlEnum("09")] bcCabal = 9,
        [XmlEnum("10")] bcAlelo = 10,
        [XmlEnum("11")] bcBanesCard = 11,
        [XmlEnum("12")] bcCalCard = 12,
        [XmlEnum("13")] bcCredz = 13,
        [XmlEnum("14")] bcDiscover = 14,
        [XmlEnum("15")] bcGoodCard = 15,
        [XmlEnum("16")] bcGreenCard = 16,
        [XmlEnum("17")] bcHiper = 17,
        [XmlEnum("18")] bcJcB = 18,
        [XmlEnum("19")] bcMais = 19,
        [XmlEnum("20")] bcMaxVan = 20,
        [XmlEnum("21")] bcPolicard = 21,
        [XmlEnum("22")] bcRedeCompras = 22,
        [XmlEnum("23")] bcSodexo = 23,
        [XmlEnum("24")] bcValeCard = 24,
        [XmlEnum("25")] bcVerocheque = 25,
        [XmlEnum("26")] bcVR = 26,
        [XmlEnum("27")] bcTicket = 27,
        [XmlEnum("99")] bcOutros = 99
    }

    /// <summary>tpIntegra: 1 integrated with the sales system, 2 not integrated.</summary>
    public enum TipoIntegracaoPagamento
    {
        [XmlEnum("1")] TipIntegradoAutomacao = 1,
        [XmlEnum("2")] TipNaoIntegrado = 2
    }
}

namespace NFe.Classes.Informacoes.Total
{
    /// <summary>
    /// Only ICMSTot is modelled here, while the library's total also has ISSQNtot and retTrib.
    /// </summary>
    public class total
    {
        public ICMSTot ICMSTot { get; set; }
    }

    public class ICMSTot
    {
        public decimal vBC { get; set; }
        public decimal vICMS { get; set; }
        public decimal vICMSDeson { get; set; }
        public decimal vFCPUFDest { get; set; }
        public decimal vICMSUFDest { get; set; }
        public decimal vICMSUFRemet { get; set; }
        public decimal vFCP { get; set; }
        public decimal vBCST { get; set; }
        public decimal vST { get; set; }
        public decimal vFCPST { get; set; }
        public decimal vFCPSTRet { get; set; }
        public decimal vProd { get; set; }
        public decimal vFrete { get; set; }
        public decimal vSeg { get; set; }
        public decimal vDesc { get; set; }
        public decimal vII { get; set; }
        public decimal vIPI { get; set; }
        public decimal vIPIDevol { get; set; }
        public decimal vPIS { get; set; }
        public decimal vCOFINS { get; set; }
        public decimal vOutro { get; set; }
        public decimal vNF { get; set; }
        public decimal? vTotTrib { get; set; }
    }
}

namespace NFe.Classes.Informacoes.Transporte
{
    public class transp
    {
        public ModalidadeFrete? modFrete { get; set; }

        public transporta? transporta { get; set; }

        public veicTransp? veicTransp { get; set; }
    }

    public class transporta
    {
        public string CNPJ { get; set; }

        public string CPF { get; set; }

        public string xNome { get; set; }

        public string IE { get; set; }

        public string xEnder { get; set; }

        public string xMun { get; set; }

        public string UF { get; set; }
    }

    public class veicTransp
    {
        public string placa { get; set; }

        public string UF { get; set; }

        public string RNTC { get; set; }
    }

    /// <summary>modFrete: who pays the freight (9 = no freight).</summary>
    public enum ModalidadeFrete
    {
        [XmlEnum("0")] mfContaEmitente = 0,
        [XmlEnum("1")] mfContaDestinatario = 1,
        [XmlEnum("2")] mfContaTerceiros = 2,
        [XmlEnum("3")] mfProprioContaRemetente = 3,
        [XmlEnum("4")] mfProprioContaDestinatario = 4,
        [XmlEnum("9")] mfSemFrete = 9
    }
}

namespace NFe.Classes.Informacoes.Observacoes
{
    public class infAdic
    {
        public string infAdFisco { get; set; }

        public string infCpl { get; set; }
    }
}
