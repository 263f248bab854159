using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using ApiClient;
using ApiClient.Configuration;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Logging.Abstractions;
using NFe.Utils.NFe;
using Single.Extensions;
using Single.Helper;
using Single.Model;
using Single.Services;
using SingleApi;

namespace Single.Tests
{
    /// <summary>
    /// The API stand-in on a free port of 127.0.0.1 with ApiClient signed in, a self-signed certificate
    /// in CurrentUser\My (where the NF-e signing looks it up by serial, removed at the end) and the
    /// program's local folders under a temporary directory.
    /// </summary>
    public sealed class NfeFixture : IAsyncLifetime
    {
        public WebApplication Api { get; private set; } = null!;
        public X509Certificate2 Certificado { get; private set; } = null!;
        private readonly string _pasta = Directory.CreateTempSubdirectory("single-tests").FullName;

        public async Task InitializeAsync()
        {
            // The program joins its folders with a backslash (part of one name here): with "c" as the base they stay in the temporary directory.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_pasta, "c"));

            using var rsa = RSA.Create(2048);
            var pedido = new CertificateRequest("CN=EMPRESA EXEMPLO LTDA:11222333000181", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using var gerado = pedido.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
            Certificado = X509CertificateLoader.LoadPkcs12(gerado.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(Certificado);
            }

            Api = SingleApiServer.Create(["--urls", "http://127.0.0.1:0"]);
            await Api.StartAsync();
            Environment.SetEnvironmentVariable(ApiSettings.ApiUrl, Api.Urls.First());
            ApiHandler.SetClient(false, false, NullLogger.Instance);
            var login = await ApiHandler.AuthenticationController().Authenticate(new AuthenticationDTO { Login = "admin@exemplo.com.br", Password = "admin" });
            Assert.True(login.IsSuccess, login.Error?.ToString());
        }

        public async Task DisposeAsync()
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(Certificado);
            }
            await Api.DisposeAsync();
            Directory.Delete(_pasta, true);
        }
    }

    /// <summary>The tests that reach the API share one stand-in, since ApiClient's client is static.</summary>
    [CollectionDefinition(nameof(NfeFixture))]
    public class ApiCollection : ICollectionFixture<NfeFixture>;

    [Collection(nameof(NfeFixture))]
    public class NfeTests(NfeFixture fixture)
    {
        private static readonly XNamespace Ns = "http://www.portalfiscal.inf.br/nfe";

        private static readonly ConfiguracaoNfeDTO Configuracao = new()
        {
            VersaoNfe = VersaoNfe.v400,
            IdentificacaoAmbiente = IdentificacaoAmbiente.Homologacao,
            IndicadorSincronizacaoNfe = IndicadorSincronizacao.Assincrono,
            FormatoImpressaoDanfe = FormatoImpressaoDanfe.Retrato
        };

        /// <summary>The seed company of the API stand-in, under the normal regime (CRT 3) unless told.</summary>
        private static EmpresaDTO Empresa(CodigoRegimeTributario regime = (CodigoRegimeTributario)3) => new()
        {
            Id = Guid.Parse("6f1f3c52-8a55-4f3e-9d7a-1b2c3d4e5f60"),
            Nome = "Empresa Exemplo Ltda",
            Fantasia = "Empresa Exemplo",
            DocIdentificacao = "11.222.333/0001-81",
            DocRegistro = "110.042.490.114",
            Natureza = NaturezaPessoa.PessoaJuridica,
            CodigoRegimeTributario = regime,
            RegimeTributario = (RegimeTributario)3,
            Endereco = new EnderecoDTO { Logradouro = "Rua Exemplo", Numero = "100", Bairro = "Centro", Cidade = "São Paulo", UF = "SP", CEP = "01001000" }
        };

        private static readonly NaturezaOperacaoDTO Venda = new()
        {
            Descricao = "Venda de mercadoria",
            ModeloDocumentoFiscal = ModeloDocumentoFiscal.NFe,
            NaturezaMovimento = NaturezaMovimento.Saida,
            FinalidadeEmissaoNfe = FinalidadeEmissaoNfe.Normal,
            IndicadorPresencaComprador = IndicadorPresencaComprador.NaoAplica,
            OperacaoFiscal = true,
            EmpresaEmitente = true
        };

        /// <summary>A product whose tax settings give both a CST and a CSOSN for exits.</summary>
        private static ProdutoDTO Produto(CstICMS cst = CstICMS.TribIntegralmente_00, CstICMS csosn = CstICMS.EmbutidoSimples_102) => new()
        {
            Codigo = 7,
            Descricao = "Parafuso sextavado",
            UnidadeMedida = UnidadeMedida.Unidade,
            Ncm = new NcmDTO { CodigoNcm = "73181500" },
            ConfiguracaoFiscal = new ConfiguracaoFiscalProdutoDTO
            {
                CfopSaida = new CfopDTO { CodigoCfop = "5102" },
                TributacaoICMS = new TributacaoICMSDTO { CstSaida = cst, CsosnSaida = csosn, ICMSSaida = 18 },
                TributacaoIPI = new TributacaoIPIDTO { CstSaida = CstIPI.Outros_99, Percentual = 5 },
                TributacaoPISCOFINS = new TributacaoPISCOFINSDTO { CstPISSaida = CstPIS.Outros_99, PISSaida = 1.65m, CstCOFINSSaida = CstCOFINS.Outros_99, COFINSSaida = 7.6m }
            }
        };

        /// <summary>Two units at 100.00 with the tax data the program fills from the product's settings.</summary>
        private static ItemMovimentoDTO Item(ProdutoDTO produto, CodigoRegimeTributario regime)
        {
            var item = new ItemMovimentoDTO { NItem = 1, Produto = produto, Quantidade = 2, ValorUnitario = 100, UnidadeMedida = UnidadeMedida.Unidade };
            item.SetItemMovimentoFiscal(produto.ConfiguracaoFiscal, Venda, regime, false);
            return item;
        }

        /// <summary>An NF-e sale from the company to a client in Campinas, numbered by the caller.</summary>
        private static MovimentoDTO Movimento(int numero)
        {
            var empresa = Empresa();
            var cliente = new PessoaDTO
            {
                Nome = "Cliente Exemplo Ltda",
                DocIdentificacao = "45.723.174/0001-10",
                DocRegistro = "244.461.386.115",
                Natureza = NaturezaPessoa.PessoaJuridica,
                IndicadorIe = IndicadorIe.Contribuinte,
                Telefones = [new TelefoneDTO { DDD = "19", Numero = "3232-4545" }],
                Endereco = new EnderecoDTO { Logradouro = "Avenida Brasil", Numero = "2000", Bairro = "Jardim", Cidade = "Campinas", UF = "SP", CEP = "13070000" }
            };
            var movimento = new MovimentoDTO
            {
                Numero = numero.ToString(),
                DataEmissao = DateTime.Now,
                DataMovimento = DateTime.Now,
                NaturezaMovimento = NaturezaMovimento.Saida,
                NaturezaOperacao = Venda,
                Empresa = empresa,
                Emitente = empresa.GetPessoaDTO(),
                Destinatario = cliente,
                EmitenteDestinatario = cliente,
                Itens = [Item(Produto(), empresa.CodigoRegimeTributario!.Value)],
                MovimentoFiscal = new MovimentoFiscalDTO
                {
                    Serie = 1,
                    ICMSTotal = new ImpostoTotalDTO { BaseCalculo = 200, Valor = 36 },
                    IPITotal = new ImpostoTotalDTO { BaseCalculo = 200, Valor = 10 },
                    PISTotal = new ImpostoTotalDTO { BaseCalculo = 200, Valor = 3.30m },
                    COFINSTotal = new ImpostoTotalDTO { BaseCalculo = 200, Valor = 15.20m }
                }
            };
            movimento.MovimentoFiscal.ConfigurarFiscal(Venda, Configuracao, empresa, cliente);
            movimento.MovimentoFiscal.Nfe.Numero = numero * 7919;
            movimento.MovimentoFiscal.Nfe.TipoEmissaoNfe = TipoEmissaoNfe.Normal;
            movimento.MovimentoFiscal.Nfe.OperacaoConsumidor = OperacaoConsumidor.ConsumidorFinal;
            movimento.CalcularTotais();
            return movimento;
        }

        [Fact]
        public void ToNfe_WritesIssuerRecipientItemTaxesAndTotals()
        {
            var nfe = Movimento(1).ToNfe(Configuracao)!;
            var xml = XDocument.Parse(nfe.ObterXmlString());
            string Texto(params string[] caminho) => caminho.Aggregate(xml.Root!.Element(Ns + "infNFe")!, (e, nome) => e.Element(Ns + nome)!).Value;
            decimal Valor(params string[] caminho) => decimal.Parse(Texto(caminho), System.Globalization.CultureInfo.InvariantCulture);

            Assert.Equal("11222333000181", Texto("emit", "CNPJ"));
            Assert.Equal("3", Texto("emit", "CRT"));
            Assert.Equal("45723174000110", Texto("dest", "CNPJ"));
            Assert.Equal("1932324545", Texto("dest", "enderDest", "fone"));
            Assert.Equal(200m, Valor("det", "prod", "vProd"));
            Assert.Equal(36m, Valor("det", "imposto", "ICMS", "ICMS00", "vICMS"));
            Assert.Equal(10m, Valor("det", "imposto", "IPI", "IPITrib", "vIPI"));
            Assert.Equal(3.30m, Valor("det", "imposto", "PIS", "PISOutr", "vPIS"));
            Assert.Equal(15.20m, Valor("det", "imposto", "COFINS", "COFINSOutr", "vCOFINS"));
            Assert.Equal(36m, Valor("total", "ICMSTot", "vICMS"));
            Assert.Equal(200m, Valor("total", "ICMSTot", "vNF"));

            // Read back as the XML import does.
            var det = new NFe.Classes.NFe().CarregarDeXmlString(xml.ToString(SaveOptions.DisableFormatting)).infNFe.det.Single();
            Assert.Equal(CstICMS.TribIntegralmente_00, Single.Extensions.MovimentoExtensions.GetCstICMS(det));
            Assert.Equal(10m, det.imposto.IPI!.TipoIPI.GetIpiValue());
            Assert.Equal(5m, det.imposto.IPI.TipoIPI.GetIpiPercent());
        }

        [Theory]
        [InlineData(3, CstICMS.TribIntegralmente_00, "ICMS00")]
        [InlineData(3, CstICMS.ST_41, "ICMS40")]
        [InlineData(3, CstICMS.ST_60, "ICMS60")]
        [InlineData(1, CstICMS.EmbutidoSimples_101, "ICMSSN101")]
        [InlineData(1, CstICMS.EmbutidoSimples_400, "ICMSSN102")]
        [InlineData(1, CstICMS.EmbutidoSimples_500, "ICMSSN500")]
        public void Imposto_TakesTheIcmsGroupOfTheRegimesCode(int regime, CstICMS codigo, string grupo)
        {
            var simples = regime == (int)CodigoRegimeTributario.SimplesNacional;
            var produto = Produto(simples ? CstICMS.ST_90 : codigo, simples ? codigo : CstICMS.EmbutidoSimples_900);

            var det = new NFe.Classes.Informacoes.Detalhe.det { imposto = Item(produto, (CodigoRegimeTributario)regime).Imposto() };

            Assert.Equal(grupo, det.imposto.ICMS.TipoICMS.GetType().Name);
            Assert.Equal(codigo, Single.Extensions.MovimentoExtensions.GetCstICMS(det));
        }

        [Fact]
        public async Task EnviarNfe_SignsSendsAndKeepsTheAuthorization()
        {
            var session = new SessionService();
            session.SetEmpresa(Empresa());
            session.SetConfiguracaoNfe(Configuracao);
            session.SetSettings(new Settings { Certificate = [new Certificate { IdEmpresa = session.Empresa.Id, Certificado = fixture.Certificado.SerialNumber }] });
            ApiHandler.SetEmpresa(session.Empresa);

            var result = await new NfeHelper(session).EnviarNfe(Movimento(3), null!);

            // Sent asynchronously (the default), so the result carries the lot's status and the note's own
            // status 100 is on the movement.
            Assert.True(result.IsSuccess, result.Error?.ToString());
            var nfe = result.Value.Movimento.MovimentoFiscal.Nfe;
            Assert.Equal(100, nfe.Status);
            Assert.False(string.IsNullOrWhiteSpace(nfe.NumeroProtocolo));
            Assert.StartsWith($"35{DateTime.Now:yyMM}11222333000181", nfe.Chave);
        }

        [Fact]
        public void ValidarNfe_ReportsTheItemWithoutTaxation()
        {
            var movimento = Movimento(2);
            movimento.Itens[0].ItemMovimentoFiscal.Icms = null!;
            movimento.Itens[0].ItemMovimentoFiscal.Ipi = null!;

            var validacao = movimento.ValidarNfe(Empresa());

            Assert.False(validacao.IsValid);
            Assert.Equal(["Tributação do ICMS não informada para o Item: 7 - Parafuso sextavado", "Tributação do IPI não informada para o Item: 7 - Parafuso sextavado"], validacao.Errors);
        }
    }
}
