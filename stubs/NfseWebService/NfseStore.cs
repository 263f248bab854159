// Stand-in for the municipal NFS-e web services: keeps in memory the lots and NFS-e received and
// answers each operation from them. A lot is processed as soon as it is received: every RPS in it
// becomes an NFS-e with the next number and a verification code derived from its content, unless
// one of its RPS was already turned into an NFS-e; then the lot is processed with error.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace NfseWebService
{
    public class NfseStore
    {
        private static readonly XNamespace N = "http://www.abrasf.org.br/nfse.xsd";

        private readonly object _lock = new();
        private readonly Dictionary<string, Lote> _lotes = new();
        private readonly Dictionary<string, Nota> _notas = new();
        private int _ultimoNumero;

        private record Lote(int NumeroLote, DateTime DataRecebimento, List<Nota> Notas, XElement RpsRepetido);

        private class Nota
        {
            public string Numero;
            public string CodigoVerificacao;
            public DateTime DataEmissao;
            public XElement Declaracao;
            public bool Cancelada;
            public string SubstituidaPor;
        }

        public XElement RecepcionarLoteRps(string dados)
        {
            var (doc, xml) = Ler(dados);
            var lote = doc.Root?.Element(N + "LoteRps");
            if (lote == null || !Assinado(xml, "LoteRps", "InfDeclaracaoPrestacaoServico"))
            {
                return Erro("EnviarLoteRpsResposta", "E1", "Lote sem assinatura válida do lote e de cada RPS.");
            }

            lock (_lock)
            {
                var protocolo = Guid.NewGuid().ToString("N");
                var declaracoes = lote.Descendants(N + "InfDeclaracaoPrestacaoServico").ToList();
                var repetido = declaracoes.FirstOrDefault(d => _notas.Values.Any(n => Rps(n.Declaracao) == Rps(d)));
                var recebido = new Lote((int)lote.Element(N + "NumeroLote"), DateTime.Now,
                    repetido == null ? declaracoes.Select(Emitir).ToList() : [], repetido?.Element(N + "Rps")?.Element(N + "IdentificacaoRps"));
                _lotes[protocolo] = recebido;
                return new XElement(N + "EnviarLoteRpsResposta",
                    new XElement(N + "NumeroLote", recebido.NumeroLote),
                    new XElement(N + "DataRecebimento", recebido.DataRecebimento),
                    new XElement(N + "Protocolo", protocolo));
            }
        }

        /// <summary>
        /// An unknown protocol gets only the message list, without Situacao.
        /// </summary>
        public XElement ConsultarLoteRps(string dados)
        {
            var protocolo = Ler(dados).doc.Root?.Element(N + "Protocolo")?.Value;
            lock (_lock)
            {
                if (protocolo == null || !_lotes.TryGetValue(protocolo, out var lote))
                {
                    return Erro("ConsultarLoteRpsResposta", "E2", $"Lote de protocolo {protocolo} não encontrado.");
                }

                if (lote.RpsRepetido != null)
                {
                    return new XElement(N + "ConsultarLoteRpsResposta",
                        new XElement(N + "Situacao", 3), // processado com erro
                        new XElement(N + "ListaMensagemRetornoLote", new XElement(N + "MensagemRetorno",
                            new XElement(lote.RpsRepetido), new XElement(N + "Codigo", "E10"), new XElement(N + "Mensagem", "RPS já informado."))));
                }

                return new XElement(N + "ConsultarLoteRpsResposta",
                    new XElement(N + "Situacao", 4), // processado com sucesso
                    new XElement(N + "ListaNfse", lote.Notas.Select(CompNfse)));
            }
        }

        public XElement SubstituirNfse(string dados)
        {
            var (doc, xml) = Ler(dados);
            var substituicao = doc.Root?.Element(N + "SubstituicaoNfse");
            var declaracao = substituicao?.Element(N + "Rps")?.Element(N + "InfDeclaracaoPrestacaoServico");
            if (declaracao == null || !Assinado(xml, "SubstituicaoNfse", "InfPedidoCancelamento", "InfDeclaracaoPrestacaoServico"))
            {
                return Erro("SubstituirNfseResposta", "E1", "Pedido sem assinatura válida da substituição, do cancelamento e do RPS.");
            }

            lock (_lock)
            {
                var erro = Cancelar(substituicao.Element(N + "Pedido"), "SubstituirNfseResposta", out var antiga);
                if (erro != null) return erro;

                var nova = Emitir(declaracao);
                antiga.SubstituidaPor = nova.Numero;
                return new XElement(N + "SubstituirNfseResposta", new XElement(N + "RetSubstituicao",
                    new XElement(N + "NfseSubstituida", CompNfse(antiga)),
                    new XElement(N + "NfseSubstituidora", CompNfse(nova))));
            }
        }

        public XElement CancelarNfse(string dados)
        {
            var (doc, xml) = Ler(dados);
            var pedido = doc.Root?.Element(N + "Pedido");
            if (pedido == null || !Assinado(xml, "InfPedidoCancelamento"))
            {
                return Erro("CancelarNfseResposta", "E1", "Pedido de cancelamento sem assinatura válida.");
            }

            lock (_lock)
            {
                var erro = Cancelar(pedido, "CancelarNfseResposta", out _);
                return erro ?? new XElement(N + "CancelarNfseResposta", new XElement(N + "RetCancelamento",
                    new XElement(N + "NfseCancelamento", new XElement(N + "Confirmacao",
                        new XElement(N + "Pedido", pedido.Element(N + "InfPedidoCancelamento")),
                        new XElement(N + "DataHora", DateTime.Now)))));
            }
        }

        /// <summary>
        /// The print page of an NFS-e, from its stored declaration; null when the number and the
        /// verification code match none.
        /// </summary>
        public string Imprimir(string numero, string codigoVerificacao)
        {
            lock (_lock)
            {
                if (numero == null || !_notas.TryGetValue(numero, out var nota) || nota.CodigoVerificacao != codigoVerificacao)
                {
                    return null;
                }

                var d = nota.Declaracao;
                var situacao = nota.SubstituidaPor != null ? $"Substituída pela NFS-e {nota.SubstituidaPor}" : nota.Cancelada ? "Cancelada" : "Normal";
                return new XElement("html", new XElement("body",
                    new XElement("h1", $"NFS-e {nota.Numero}"),
                    new XElement("p", $"Código de verificação: {nota.CodigoVerificacao}"),
                    new XElement("p", $"Emissão: {nota.DataEmissao:dd/MM/yyyy HH:mm}"),
                    new XElement("p", $"RPS: {Valor(d, "Rps", "IdentificacaoRps", "Numero")} série {Valor(d, "Rps", "IdentificacaoRps", "Serie")}"),
                    new XElement("p", $"Prestador: {string.Concat(d.Element(N + "Prestador")?.Element(N + "CpfCnpj")?.Elements().Select(e => e.Value) ?? [])}"),
                    new XElement("p", $"Tomador: {Valor(d, "Tomador", "RazaoSocial")}"),
                    new XElement("p", $"Discriminação: {Valor(d, "Servico", "Discriminacao")}"),
                    new XElement("p", $"Valor dos serviços: {Valor(d, "Servico", "Valores", "ValorServicos")}"),
                    new XElement("p", $"Situação: {situacao}"))).ToString();
            }
        }

        private static string Rps(XElement declaracao) => string.Join("|", declaracao.Element(N + "Rps")?.Element(N + "IdentificacaoRps")?.Elements().Select(e => e.Value) ?? []);

        private static string Valor(XElement elemento, params string[] caminho)
        {
            foreach (var nome in caminho) elemento = elemento?.Element(N + nome);
            return elemento?.Value;
        }

        /// <summary>
        /// Cancels the NFS-e the request names; an unknown or already cancelled number gives the
        /// error reply.
        /// </summary>
        private XElement Cancelar(XElement pedido, string raiz, out Nota nota)
        {
            var numero = pedido?.Element(N + "InfPedidoCancelamento")?.Element(N + "IdentificacaoNfse")?.Element(N + "Numero")?.Value;
            if (numero == null || !_notas.TryGetValue(numero, out nota))
            {
                nota = null;
                return Erro(raiz, "E3", $"NFS-e {numero} não encontrada.");
            }

            if (nota.Cancelada)
            {
                return Erro(raiz, "E4", $"NFS-e {numero} já está cancelada.");
            }

            nota.Cancelada = true;
            return null;
        }

        private Nota Emitir(XElement declaracao)
        {
            var numero = $"{++_ultimoNumero}";
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(numero + declaracao.ToString(SaveOptions.DisableFormatting)));
            var nota = new Nota
            {
                Numero = numero,
                CodigoVerificacao = Convert.ToHexString(hash)[..8],
                DataEmissao = DateTime.Now,
                Declaracao = new XElement(declaracao)
            };
            _notas[numero] = nota;
            return nota;
        }

        private static XElement CompNfse(Nota nota)
        {
            return new XElement(N + "CompNfse", new XElement(N + "Nfse", new XElement(N + "InfNfse",
                new XElement(N + "Numero", nota.Numero),
                new XElement(N + "CodigoVerificacao", nota.CodigoVerificacao),
                new XElement(N + "DataEmissao", nota.DataEmissao),
                new XElement(N + "DeclaracaoPrestacaoServico", new XElement(nota.Declaracao)))));
        }

        private static XElement Erro(string raiz, string codigo, string mensagem)
        {
            return new XElement(N + raiz, new XElement(N + "ListaMensagemRetorno", new XElement(N + "MensagemRetorno",
                new XElement(N + "Codigo", codigo), new XElement(N + "Mensagem", mensagem))));
        }

        private static (XDocument doc, XmlDocument xml) Ler(string dados)
        {
            var xml = new XmlDocument { PreserveWhitespace = true };
            xml.LoadXml(dados);
            return (XDocument.Parse(dados, LoadOptions.PreserveWhitespace), xml);
        }

        /// <summary>
        /// True when every ds:Signature checks against the certificate in its KeyInfo and every
        /// element of the given names is referenced, by its Id, by one of them.
        /// </summary>
        private static bool Assinado(XmlDocument xml, params string[] elementos)
        {
            var referenciados = new HashSet<string>();
            foreach (var assinatura in xml.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).OfType<XmlElement>().ToList())
            {
                var signedXml = new SignedXml(xml);
                signedXml.LoadXml(assinatura);
                var certificado = signedXml.KeyInfo.OfType<KeyInfoX509Data>().FirstOrDefault()?.Certificates?.OfType<X509Certificate2>().FirstOrDefault();
                if (certificado == null || !signedXml.CheckSignature(certificado, true)) return false;
                referenciados.UnionWith(signedXml.SignedInfo.References.OfType<Reference>().Select(r => r.Uri.TrimStart('#')));
            }

            return elementos.All(nome => xml.GetElementsByTagName(nome, N.NamespaceName).OfType<XmlElement>()
                .All(e => referenciados.Contains(e.GetAttribute("Id"))));
        }
    }
}
