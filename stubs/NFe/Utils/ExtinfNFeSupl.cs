// Stand-in for the NF-e library's NFe.Utils.InformacoesSuplementares (NFC-e QR code) (written from 006_Single's callers).
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using NFe.Classes;
using NFe.Classes.Informacoes.Identificacao.Tipos;
using NFeDoc = NFe.Classes.NFe;

namespace NFe.Utils.InformacoesSuplementares
{
    /// <summary>Version of the NFC-e QR code.</summary>
    public enum VersaoQrCode
    {
        [XmlEnum("2")] QrCodeVersao2 = 2
    }

    /// <summary>
    /// NFC-e consultation URL and QR code text. The SEFAZ addresses come from the environment
    /// variables NFCE_URL_CONSULTA and NFCE_URL_QRCODE (empty when unset).
    /// </summary>
    public static class ExtinfNFeSupl
    {
        public static string ObterUrlConsulta(this infNFeSupl infNFeSupl, NFeDoc nfe, VersaoQrCode versao)
        {
            return Environment.GetEnvironmentVariable("NFCE_URL_CONSULTA") ?? string.Empty;
        }

        /// <summary>
        /// QR code of version 2: URL?p=key|2|tpAmb|CSC id|hash (on line), or, in off-line
        /// contingency, key|2|tpAmb|day of issue|vNF|digest value in hex|CSC id|hash. The hash is the
        /// SHA-1, in upper-case hex, of the parameters followed by the CSC.
        /// </summary>
        public static string ObterUrlQrCode(this infNFeSupl infNFeSupl, NFeDoc nfe, VersaoQrCode versao, string cIdToken, string csc)
        {
            if (string.IsNullOrWhiteSpace(cIdToken) || string.IsNullOrWhiteSpace(csc))
                throw new Exception("Informe o identificador e o código de segurança do contribuinte (CSC) para gerar o QR Code da NFC-e");
            if (string.IsNullOrEmpty(nfe.infNFe?.Id))
                throw new Exception("A NFC-e deve ser assinada antes de gerar o QR Code");

            var chave = nfe.infNFe.Id.Replace("NFe", string.Empty);
            var idCsc = int.Parse(cIdToken).ToString(CultureInfo.InvariantCulture);
            var ide = nfe.infNFe.ide;

            var parametros = ide.tpEmis == TipoEmissao.teOffLine
                ? string.Join("|", chave, (int)versao, (int)ide.tpAmb, ide.dhEmi.ToString("dd"),
                    nfe.infNFe.total.ICMSTot.vNF.ToString("0.00", CultureInfo.InvariantCulture), DigestHex(nfe), idCsc)
                : string.Join("|", chave, (int)versao, (int)ide.tpAmb, idCsc);

            var hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(parametros + csc)));
            var url = Environment.GetEnvironmentVariable("NFCE_URL_QRCODE") ?? string.Empty;
            return $"{url}?p={parametros}|{hash}";
        }

        private static string DigestHex(NFeDoc nfe)
        {
            var digest = nfe.Signature?.GetElementsByTagName("DigestValue", "http://www.w3.org/2000/09/xmldsig#");
            if (digest == null || digest.Count == 0)
                throw new Exception("A NFC-e deve ser assinada antes de gerar o QR Code");
            return Convert.ToHexString(Encoding.UTF8.GetBytes(digest[0]!.InnerText)).ToLowerInvariant();
        }
    }
}
