// Stand-in for the municipal NFS-e web services: SOAP 1.1 envelope in and out. The documents
// travel as text in nfseDadosMsg and outputXML. A request with a WS-Security header (the 2.03
// client) gets a WS-Security timestamp in the reply header, which that client requires.
using System.Xml.Linq;

namespace NfseWebService
{
    public static class Soap
    {
        private static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Servico = "http://nfse.abrasf.org.br";
        private static readonly XNamespace O = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private static readonly XNamespace U = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        public static (int status, string resposta) Responder(XDocument envelope, NfseStore store)
        {
            var corpo = envelope.Root?.Element(S + "Body")?.Elements().FirstOrDefault();
            var operacao = corpo?.Name.LocalName.Replace("Request", "");
            var dados = corpo?.Element("nfseDadosMsg")?.Value;
            var wsSecurity = envelope.Root?.Element(S + "Header")?.Elements().Any(e => e.Name.LocalName == "Security") == true;

            Func<string, XElement> executar = operacao switch
            {
                "RecepcionarLoteRps" => store.RecepcionarLoteRps,
                "ConsultarLoteRps" => store.ConsultarLoteRps,
                "SubstituirNfse" => store.SubstituirNfse,
                "CancelarNfse" => store.CancelarNfse,
                _ => null
            };
            if (executar == null || dados == null)
            {
                return (500, Envelope(wsSecurity, new XElement(S + "Fault",
                    new XElement("faultcode", "s:Client"),
                    new XElement("faultstring", $"Operação não atendida: {operacao}"))));
            }

            var saida = executar(dados);
            return (200, Envelope(wsSecurity, new XElement(Servico + (operacao + "Response"),
                new XElement("outputXML", saida.ToString(SaveOptions.DisableFormatting)))));
        }

        private static string Envelope(bool wsSecurity, XElement corpo)
        {
            var agora = DateTime.UtcNow;
            var cabecalho = new XElement(S + "Header");
            if (wsSecurity)
            {
                cabecalho.Add(new XElement(O + "Security", new XAttribute(S + "mustUnderstand", "1"),
                    new XAttribute(XNamespace.Xmlns + "o", O),
                    new XElement(U + "Timestamp", new XAttribute(U + "Id", "_0"),
                        new XElement(U + "Created", agora.ToString("yyyy-MM-ddTHH:mm:ss.fffZ")),
                        new XElement(U + "Expires", agora.AddMinutes(5).ToString("yyyy-MM-ddTHH:mm:ss.fffZ")))));
            }

            var envelope = new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "s", S),
                new XAttribute(XNamespace.Xmlns + "u", U), cabecalho, new XElement(S + "Body", corpo));
            return envelope.ToString(SaveOptions.DisableFormatting);
        }
    }
}
