// Stand-in for the NF-e library's NFe.Utils.NFe helpers (ExtNFe, ExtNfeProc) (written from 006_Single's callers).
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;
using DFe.Utils;
using NFe.Utils;
using NFeDoc = NFe.Classes.NFe;
using NFeProc = NFe.Classes.nfeProc;

namespace NFe.Utils.NFe
{
    public static class ExtNFe
    {
        /// <summary>
        /// Computes the access key (cDV and infNFe.Id = "NFe" + 44 digits) and signs infNFe with the
        /// certificate of ConfiguracaoServico.Instancia (enveloped XML-DSig, reference "#NFe...").
        /// </summary>
        public static NFeDoc Assina(this NFeDoc nfe)
        {
            var certificado = ObterCertificado(ConfiguracaoServico.Instancia.Certificado.Serial);

            var chave = ChaveSemDigito(nfe);
            nfe.infNFe.ide.cDV = DigitoVerificador(chave);
            nfe.infNFe.Id = "NFe" + chave + nfe.infNFe.ide.cDV;
            nfe.Signature = null;

            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(nfe.ObterXmlString());

            var signedXml = new SignedXml(doc) { SigningKey = certificado.GetRSAPrivateKey() };
            signedXml.SignedInfo!.CanonicalizationMethod = SignedXml.XmlDsigC14NTransformUrl;
            signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

            var reference = new Reference("#" + nfe.infNFe.Id) { DigestMethod = SignedXml.XmlDsigSHA1Url };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.AddTransform(new XmlDsigC14NTransform());
            signedXml.AddReference(reference);

            var keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(certificado));
            signedXml.KeyInfo = keyInfo;

            signedXml.ComputeSignature();
            nfe.Signature = signedXml.GetXml();
            return nfe;
        }

        /// <summary>Validates the document against the layout schema; throws with every schema error found.</summary>
        public static void Valida(this NFeDoc nfe)
        {
            var erros = new List<string>();
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            using (var xsd = AbrirSchema())
            {
                settings.Schemas.Add(null, XmlReader.Create(xsd));
            }
            settings.ValidationEventHandler += (_, e) => erros.Add(e.Message);

            using (var reader = XmlReader.Create(new StringReader(nfe.ObterXmlString()), settings))
            {
                while (reader.Read())
                {
                }
            }

            if (erros.Count > 0)
            {
                throw new Exception("Erro na validação do XML da NF-e: " + string.Join(" | ", erros));
            }
        }

        public static void SalvarArquivoXml(this NFeDoc nfe, string arquivo)
        {
            File.WriteAllText(arquivo, nfe.ObterXmlString());
        }

        public static string ObterXmlString(this NFeDoc nfe) => FuncoesXml.ClasseParaXmlString(nfe);

        /// <summary>Parses an NFe XML string; validarSchema = true also validates it.</summary>
        public static NFeDoc CarregarDeXmlString(this NFeDoc nfe, string xml, bool validarSchema = false)
        {
            var carregada = FuncoesXml.XmlStringParaClasse<NFeDoc>(xml);
            if (validarSchema)
            {
                carregada.Valida();
            }
            return carregada;
        }

        /// <summary>Reads a file whose root is NFe.</summary>
        public static NFeDoc CarregarDeArquivoXml(this NFeDoc nfe, string arquivo)
        {
            // This stub parses the whole file as an NFe, so a file whose root is nfeProc fails
            // here. The library's version first looks up the NFe element, which also reads an NFe
            // inside nfeProc.
            return FuncoesXml.XmlStringParaClasse<NFeDoc>(File.ReadAllText(arquivo));
        }

        /// <summary>The first 43 digits of the access key, from the document's fields.</summary>
        internal static string ChaveSemDigito(NFeDoc nfe)
        {
            var ide = nfe.infNFe.ide;
            var documento = string.IsNullOrWhiteSpace(nfe.infNFe.emit?.CNPJ) ? nfe.infNFe.emit?.CPF : nfe.infNFe.emit.CNPJ;
            var cNF = ide.cNF?.Trim() ?? string.Empty;

            if (string.IsNullOrEmpty(documento) || documento.Length > 14 || !documento.All(char.IsDigit))
                throw new Exception("Chave de acesso: CNPJ/CPF do emitente inválido");
            if (cNF.Length == 0 || cNF.Length > 8 || !cNF.All(char.IsDigit))
                throw new Exception("Chave de acesso: cNF deve ter até 8 dígitos");
            if (ide.serie < 0 || ide.serie > 999 || ide.nNF < 1 || ide.nNF > 999999999)
                throw new Exception("Chave de acesso: série ou número fora da faixa");

            ide.cNF = cNF.PadLeft(8, '0');
            return $"{(int)ide.cUF:00}{ide.dhEmi:yyMM}{documento.PadLeft(14, '0')}{(int)ide.mod:00}{ide.serie:000}{ide.nNF:000000000}{(int)ide.tpEmis}{ide.cNF}";
        }

        /// <summary>Modulo-11 check digit of the access key (weights 2 to 9 from the right; remainder 0 or 1 gives 0).</summary>
        internal static int DigitoVerificador(string chave)
        {
            var soma = 0;
            var peso = 2;
            for (var i = chave.Length - 1; i >= 0; i--)
            {
                soma += (chave[i] - '0') * peso;
                peso = peso == 9 ? 2 : peso + 1;
            }
            var resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }

        private static X509Certificate2 ObterCertificado(string? serial)
        {
            if (string.IsNullOrWhiteSpace(serial))
                throw new Exception("Nenhum certificado digital configurado para a empresa");

            using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            return store.Certificates.Find(X509FindType.FindBySerialNumber, serial, false).FirstOrDefault(c => c.HasPrivateKey)
                ?? throw new Exception($"Certificado digital {serial} não encontrado no repositório do usuário");
        }

        /// <summary>nfe_v4.00.xsd from DiretorioSchemas, or the plain copy shipped with this stand-in.</summary>
        private static Stream AbrirSchema()
        {
            var diretorio = ConfiguracaoServico.Instancia.DiretorioSchemas;
            var arquivo = string.IsNullOrWhiteSpace(diretorio) ? null : Path.Combine(diretorio, "nfe_v4.00.xsd");
            return arquivo != null && File.Exists(arquivo)
                ? File.OpenRead(arquivo)
                : typeof(ExtNFe).Assembly.GetManifestResourceStream("NFe.Schemas.nfe_v4.00.xsd")!;
        }
    }

    public static class ExtNfeProc
    {
        /// <summary>Reads a file whose root is nfeProc; any other root throws.</summary>
        public static NFeProc CarregarDeArquivoXml(this NFeProc nfeProc, string arquivo)
        {
            return FuncoesXml.XmlStringParaClasse<NFeProc>(File.ReadAllText(arquivo));
        }

        public static string ObterXmlString(this NFeProc nfeProc) => FuncoesXml.ClasseParaXmlString(nfeProc);
    }
}
