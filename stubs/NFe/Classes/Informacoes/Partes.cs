// Stand-in for the NF-e library's issuer (emit) and recipient (dest) groups (written from 006_Single's callers).
using System.Xml.Serialization;
using DFe.Classes.Entidades;
using DFe.Classes.Flags;

namespace NFe.Classes.Informacoes.Emitente
{
    public class emit
    {
        public string CNPJ { get; set; }

        public string CPF { get; set; }

        public string xNome { get; set; }

        public string xFant { get; set; }

        public enderEmit? enderEmit { get; set; }

        public string IE { get; set; }

        public CRT CRT { get; set; }
    }

    public class enderEmit
    {
        public string xLgr { get; set; }

        public string nro { get; set; }

        public string xCpl { get; set; }

        public string xBairro { get; set; }

        public long cMun { get; set; }

        public string xMun { get; set; }

        [XmlIgnore]
        public Estado UF { get; set; }

        /// <summary>UF written as its letters ("SP"); setting it sets UF.</summary>
        [XmlElement("UF")]
        public string ProxyUF
        {
            get => UF.ToString();
            set => UF = Enum.TryParse<Estado>(value, true, out var uf) ? uf : default;
        }

        public string CEP { get; set; }

        public int cPais { get; set; }

        public string xPais { get; set; }
    }

    /// <summary>Tax regime code: 1 Simples Nacional, 2 SN over sub-limit, 3 normal, 4 MEI.</summary>
    public enum CRT
    {
        [XmlEnum("1")] SimplesNacional = 1,
        [XmlEnum("2")] SimplesNacionalExcessoSublimite = 2,
        [XmlEnum("3")] RegimeNormal = 3,
        [XmlEnum("4")] SimplesNacionalMei = 4
    }
}

namespace NFe.Classes.Informacoes.Destinatario
{
    public class dest
    {
        public dest()
        {
        }

        /// <summary>Recipient group for the given layout version (only 4.00 exists here).</summary>
        public dest(VersaoServico versao)
        {
        }

        public string CNPJ { get; set; }

        public string CPF { get; set; }

        public string xNome { get; set; }

        public enderDest? enderDest { get; set; }

        public indIEDest indIEDest { get; set; }

        public string IE { get; set; }
    }

    public class enderDest
    {
        public string xLgr { get; set; }

        public string nro { get; set; }

        public string xCpl { get; set; }

        public string xBairro { get; set; }

        public long cMun { get; set; }

        public string xMun { get; set; }

        public string UF { get; set; }

        public string CEP { get; set; }

        public int cPais { get; set; }

        public string xPais { get; set; }

        public long? fone { get; set; }
    }

    /// <summary>indIEDest: 1 ICMS contributor, 2 exempt, 9 non-contributor.</summary>
    public enum indIEDest
    {
        [XmlEnum("1")] ContribuinteICMS = 1,
        [XmlEnum("2")] Isento = 2,
        [XmlEnum("9")] NaoContribuinte = 9
    }
}
