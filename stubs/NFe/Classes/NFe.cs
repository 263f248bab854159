// Stand-in for the NF-e library's NFe.Classes (written from 006_Single's callers).
using System.Xml;
using System.Xml.Serialization;
using NFe.Classes.Informacoes;
using NFe.Classes.Protocolo;

namespace NFe.Classes
{
    /// <summary>The NF-e/NFC-e document: infNFe, the NFC-e supplement and the signature.</summary>
    [XmlRoot("NFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class NFe
    {
        public infNFe infNFe { get; set; }

        public infNFeSupl? infNFeSupl { get; set; }

        /// <summary>Enveloped XML-DSig signature of infNFe, set by ExtNFe.Assina.</summary>
        [XmlAnyElement("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public XmlElement? Signature { get; set; }
    }

    /// <summary>NFC-e supplement: QR code text and consultation URL.</summary>
    public class infNFeSupl
    {
        public string qrCode { get; set; }

        public string urlChave { get; set; }
    }

    /// <summary>Processed NF-e: the document with its authorization protocol.</summary>
    [XmlRoot("nfeProc", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProc
    {
        [XmlAttribute]
        public string versao { get; set; }

        public NFe NFe { get; set; }

        public protNFe? protNFe { get; set; }
    }
}
