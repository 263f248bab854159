/*
 * Checks how sale movements become NF-e XML, how that XML is read back and imported as an entry,
 * how the ICMS group follows the tax regime, how a movement is validated, and how an NF-e or an
 * NFC-e from the PDV is signed and sent. NfeFixture prepares the shared environment once: a
 * temporary config folder, a self-signed certificate in the user store, and a running API with
 * ApiClient signed in. The static builders Empresa, Produto, Item and Movimento compose a two-item
 * sale, so the tests start from the same numbers. The sending tests also need Sessao, which points
 * the session and ApiHandler at the company and at the fixture's certificate.
 */
using System.Reflection;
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
using Single.Model.Enumerations;
using Single.ModelView;
using Single.Pdv;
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
        /// <summary>
        /// Set in InitializeAsync and read by DisposeAsync, so it is only valid between the two
        /// calls.
        /// </summary>
        public WebApplication Api { get; private set; } = null!;
        public X509Certificate2 Certificado { get; private set; } = null!;
        /// <summary>
        /// Created when the fixture is constructed and deleted recursively with all its contents in
        /// DisposeAsync.
        /// </summary>
        private readonly string _pasta = Directory.CreateTempSubdirectory("single-tests").FullName;

        public async Task InitializeAsync()
        {
            // The program joins its folders with a backslash (part of one name here): with "c" as the base they stay in the temporary directory.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_pasta, "c"));

            // The 2048-bit RSA key signs the request; the subject's digits after the colon match
            // the company's DocIdentificacao, 11.222.333/0001-81.
            using var rsa = RSA.Create(2048);
            var pedido = new CertificateRequest("CN=EMPRESA EXEMPLO LTDA:11222333000181", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // Valid from a day before now to thirty days after, so it is already in force when the
            // notes are signed.
            using var gerado = pedido.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
            // The certificate is exported as PFX and reloaded with PersistKeySet, so its private
            // key stays usable once it is in the store; the one CreateSelfSigned returned is
            // disposed when the method ends.
            Certificado = X509CertificateLoader.LoadPkcs12(gerado.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(Certificado);
            }

            // Port 0 lets the OS pick a free port, and after StartAsync Api.Urls holds the address
            // that was bound.
            Api = SingleApiServer.Create(["--urls", "http://127.0.0.1:0"]);
            await Api.StartAsync();
            // The bound URL is published under the ApiSettings.ApiUrl variable name before the
            // client is configured and signs in.
            Environment.SetEnvironmentVariable(ApiSettings.ApiUrl, Api.Urls.First());
            ApiHandler.SetClient(false, false, NullLogger.Instance);
            var login = await ApiHandler.AuthenticationController().Authenticate(new AuthenticationDTO { Login = "admin@exemplo.com.br", Password = "admin" });
            // If login fails, the fixture fails and so does every test in the collection, with the
            // API's error as the message.
            Assert.True(login.IsSuccess, login.Error?.ToString());
        }

        /// <summary>
        /// Removes the certificate from the store first, then stops the API, then deletes the
        /// temporary folder.
        /// </summary>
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

    /// <summary>
    /// Every test in this class gets the same NfeFixture instance, and xUnit does not run tests of
    /// one collection in parallel.
    /// </summary>
    [Collection(nameof(NfeFixture))]
    public class NfeTests(NfeFixture fixture)
    {
        /// <summary>
        /// The NF-e namespace that every XML element lookup in these tests is qualified with.
        /// </summary>
        private static readonly XNamespace Ns = "http://www.portalfiscal.inf.br/nfe";

        /// <summary>
        /// Shared by ToNfe, ConfigurarFiscal, ValidarNfe's callers and the session: version 4.00,
        /// homologation environment, asynchronous sending and portrait DANFE.
        /// </summary>
        private static readonly ConfiguracaoNfeDTO Configuracao = new()
        {
            VersaoNfe = VersaoNfe.v400,
            IdentificacaoAmbiente = IdentificacaoAmbiente.Homologacao,
            IndicadorSincronizacaoNfe = IndicadorSincronizacao.Assincrono,
            FormatoImpressaoDanfe = FormatoImpressaoDanfe.Retrato,
            CIdToken = "000001",
            CSC = "A1B2C3D4E5F6A1B2C3D4E5F6A1B2C3D4E5F6"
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

        /// <summary>
        /// An NF-e exit operation, used both for each item's tax data and as the movement's nature.
        /// </summary>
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

        /// <summary>Units at 100.00 (two unless told) with the tax data the program fills from the product's settings.</summary>
        private static ItemMovimentoDTO Item(ProdutoDTO produto, CodigoRegimeTributario regime, int nItem = 1, decimal quantidade = 2)
        {
            // With the default quantity of 2 the item totals 200.00; with 1 it is 100.00.
            var item = new ItemMovimentoDTO { NItem = nItem, Produto = produto, Quantidade = quantidade, ValorUnitario = 100, UnidadeMedida = UnidadeMedida.Unidade };
            // Fills the item's ICMS, IPI and PIS/COFINS from the product's exit settings; the
            // regime decides whether the CST or the CSOSN slot applies, as the Imposto theory
            // shows.
            item.SetItemMovimentoFiscal(produto.ConfiguracaoFiscal, Venda, regime, false);
            return item;
        }

        /// <summary>An NF-e sale of two items (200.00 and 100.00) from the company to a client in Campinas, numbered by the caller, with its totals from CalcularTotais.</summary>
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
            // The client is both recipient and EmitenteDestinatario; the first item has nItem 1
            // and quantity 2, the second nItem 2 and quantity 1.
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
                Itens = [Item(Produto(), empresa.CodigoRegimeTributario!.Value), Item(Produto(), empresa.CodigoRegimeTributario!.Value, 2, 1)],
                MovimentoFiscal = new MovimentoFiscalDTO { Serie = 1 }
            };
            // The next two lines write to MovimentoFiscal.Nfe, so they rely on this call having
            // filled it.
            movimento.MovimentoFiscal.ConfigurarFiscal(Venda, Configuracao, empresa, cliente);
            // Derives the note number from the caller's number, so each test sends a different
            // number: for example, 3 gives 23757.
            movimento.MovimentoFiscal.Nfe.Numero = numero * 7919;
            movimento.MovimentoFiscal.Nfe.OperacaoConsumidor = OperacaoConsumidor.ConsumidorFinal;
            // Totals come last, once the items and the fiscal data are set; the ST test calls it
            // again after changing the items.
            movimento.CalcularTotais();
            return movimento;
        }

        [Fact]
        public async Task ToNfe_WritesIssuerRecipientItemTaxesAndTotals()
        {
            var nfe = Movimento(1).ToNfe(Configuracao)!;
            var xml = XDocument.Parse(nfe.ObterXmlString());
            // Follows each element name from infNFe, taking the first match at each level, so
            // "det" means item 1; a missing element throws and fails the test.
            string Texto(params string[] caminho) => caminho.Aggregate(xml.Root!.Element(Ns + "infNFe")!, (e, nome) => e.Element(Ns + nome)!).Value;
            // Parsed with the invariant culture because the XML writes decimals with a dot.
            decimal Valor(params string[] caminho) => decimal.Parse(Texto(caminho), System.Globalization.CultureInfo.InvariantCulture);

            Assert.Equal("11222333000181", Texto("emit", "CNPJ"));
            Assert.Equal("3", Texto("emit", "CRT"));
            Assert.Equal("45723174000110", Texto("dest", "CNPJ"));
            Assert.Equal("1932324545", Texto("dest", "enderDest", "fone"));
            // Item 1 is 2 × 100.00 = 200.00, so ICMS at 18% is 36.00, IPI at 5% is 10.00, PIS at
            // 1.65% is 3.30 and COFINS at 7.6% is 15.20.
            Assert.Equal(200m, Valor("det", "prod", "vProd"));
            Assert.Equal(36m, Valor("det", "imposto", "ICMS", "ICMS00", "vICMS"));
            Assert.Equal(10m, Valor("det", "imposto", "IPI", "IPITrib", "vIPI"));
            Assert.Equal(3.30m, Valor("det", "imposto", "PIS", "PISOutr", "vPIS"));
            Assert.Equal(15.20m, Valor("det", "imposto", "COFINS", "COFINSOutr", "vCOFINS"));
            // The totals add item 2 at 100.00: base 300, ICMS 36 + 18 = 54, IPI 10 + 5 = 15, PIS
            // 3.30 + 1.65 = 4.95, COFINS 15.20 + 7.60 = 22.80.
            Assert.Equal(300m, Valor("total", "ICMSTot", "vBC"));
            Assert.Equal(54m, Valor("total", "ICMSTot", "vICMS"));
            Assert.Equal(15m, Valor("total", "ICMSTot", "vIPI"));
            Assert.Equal(4.95m, Valor("total", "ICMSTot", "vPIS"));
            Assert.Equal(22.80m, Valor("total", "ICMSTot", "vCOFINS"));
            // The note's value is expected to equal the products' sum of 300.
            Assert.Equal(300m, Valor("total", "ICMSTot", "vNF"));

            // Read back as the XML import does.
            var lida = new NFe.Classes.NFe().CarregarDeXmlString(xml.ToString(SaveOptions.DisableFormatting));
            // Only item 1 is checked after the round trip; its IPI value and rate must survive
            // parsing as 10 and 5.
            var det = lida.infNFe.det.First();
            Assert.Equal(CstICMS.TribIntegralmente_00, Single.Extensions.MovimentoExtensions.GetCstICMS(det));
            Assert.Equal(10m, det.imposto.IPI!.TipoIPI.GetIpiValue());
            Assert.Equal(5m, det.imposto.IPI.TipoIPI.GetIpiPercent());

            // Imported as an entry, the item takes the product's inbound ICMS code.
            var produto = Produto();
            produto.ConfiguracaoFiscal.TributacaoICMS.CstEntrada = CstICMS.ST_90;
            // The XML item is matched to the product through nItem 1 with quantity 2, so the
            // entry's ICMS code comes from CstEntrada, which is ST_90, and not from the 00 in the
            // XML.
            var entrada = await lida.ToMovimento(new NaturezaOperacaoDTO { NaturezaMovimento = NaturezaMovimento.Entrada }, new PessoaDTO { Nome = "Fornecedor" }, Empresa(), [new ProdutoXmlView { NItem = 1, Quantidade = 2, SyncedProduto = produto }], []);
            Assert.Equal(CstICMS.ST_90, entrada.Itens[0].ItemMovimentoFiscal.Icms.Cst);

            // Payment items without a type or form, one of them deferred without its title, give no billing and a no-payment entry.
            var semTipo = Movimento(1);
            // The first payment item has a value of 300 but no form; the second has a deferred
            // condition but no value.
            semTipo.Pagamento = new PagamentoDTO { Itens = [new ItemPagamentoDTO { Valor = 300 }, new ItemPagamentoDTO { FormaPagamento = new FormaPagamentoDTO { CondicaoPagamento = CondicaoPagamento.APrazo } }] };
            var pag = XDocument.Parse(semTipo.ToNfe(Configuracao)!.ObterXmlString()).Root!.Element(Ns + "infNFe")!;
            Assert.Null(pag.Element(Ns + "cobr"));
            Assert.Equal("90", pag.Element(Ns + "pag")!.Element(Ns + "detPag")!.Element(Ns + "tPag")!.Value);
        }

        [Fact]
        public void ToNfe_StLinesCarryTheBaseThatTheTotalSums()
        {
            var movimento = Movimento(2);
            // Both items switch to ST_10 with a substituted base of 120 and 3.60 of ST, so the
            // lines total 240 of base and 7.20 of ST.
            movimento.Itens!.ForEach(x => { x.ItemMovimentoFiscal.Icms.Cst = CstICMS.ST_10; x.ItemMovimentoFiscal.Icms.BaseCalculoSubstituido = 120; x.ItemMovimentoFiscal.Icms.ValorSubstituido = 3.60m; });
            movimento.CalcularTotais();
            var xml = XDocument.Parse(movimento.ToNfe(Configuracao)!.ObterXmlString());
            // Sums a field over every occurrence of a group; ICMSTot occurs once, so its sum is
            // its own value.
            decimal Soma(string grupo, string campo) => xml.Descendants(Ns + grupo).Sum(x => decimal.Parse(x.Element(Ns + campo)!.Value, System.Globalization.CultureInfo.InvariantCulture));

            Assert.Equal(240m, Soma("ICMS10", "vBCST"));
            Assert.Equal(Soma("ICMS10", "vBCST"), Soma("ICMSTot", "vBCST"));
            Assert.Equal(Soma("ICMS10", "vICMSST"), Soma("ICMSTot", "vST"));
        }

        /// <summary>
        /// Each row gives the regime number, the code under test and the ICMS group type the XML
        /// must use; for example, CSOSN 400 shares the ICMSSN102 group.
        /// </summary>
        [Theory]
        [InlineData(3, CstICMS.TribIntegralmente_00, "ICMS00")]
        [InlineData(3, CstICMS.ST_41, "ICMS40")]
        [InlineData(3, CstICMS.ST_60, "ICMS60")]
        [InlineData(1, CstICMS.EmbutidoSimples_101, "ICMSSN101")]
        [InlineData(1, CstICMS.EmbutidoSimples_400, "ICMSSN102")]
        [InlineData(1, CstICMS.EmbutidoSimples_500, "ICMSSN500")]
        public void Imposto_TakesTheIcmsGroupOfTheRegimesCode(int regime, CstICMS codigo, string grupo)
        {
            // For Simples Nacional the code goes into the product's CSOSN slot and the CST slot
            // gets ST_90; otherwise it is the CST and the CSOSN is 900, so a wrong pick shows up
            // as a different group.
            var simples = regime == (int)CodigoRegimeTributario.SimplesNacional;
            var produto = Produto(simples ? CstICMS.ST_90 : codigo, simples ? codigo : CstICMS.EmbutidoSimples_900);

            // The tax block is wrapped in a det so that GetCstICMS can read it the same way it
            // reads an imported item.
            var det = new NFe.Classes.Informacoes.Detalhe.det { imposto = Item(produto, (CodigoRegimeTributario)regime).Imposto() };

            // The group is checked by the runtime class name of TipoICMS, for example ICMS00 or
            // ICMSSN500.
            Assert.Equal(grupo, det.imposto.ICMS.TipoICMS.GetType().Name);
            Assert.Equal(codigo, Single.Extensions.MovimentoExtensions.GetCstICMS(det));
        }

        /// <summary>The signed-in company with its NF-e settings and the test certificate.</summary>
        private SessionService Sessao()
        {
            var session = new SessionService();
            session.SetEmpresa(Empresa());
            session.SetConfiguracaoNfe(Configuracao);
            // Ties the company's Id to the fixture certificate's serial, which is how signing
            // finds the certificate.
            session.SetSettings(new Settings { Certificate = [new Certificate { IdEmpresa = session.Empresa.Id, Certificado = fixture.Certificado.SerialNumber }] });
            // ApiHandler keeps the company statically, so this also applies to every later API
            // call in the collection.
            ApiHandler.SetEmpresa(session.Empresa);
            return session;
        }

        [Fact]
        public async Task EnviarNfe_SignsSendsAndKeepsTheAuthorization()
        {
            // Movement 3 gives note number 23757, distinct from the other tests' numbers.
            var result = await new NfeHelper(Sessao()).EnviarNfe(Movimento(3), null!);

            // Sent asynchronously (the default): the result carries the note's own status, not the lot's.
            Assert.True(result.IsSuccess, result.Error?.ToString());
            // Status 100 must appear both on the result and on the note kept in the movement.
            Assert.Equal(100, result.Value.cStat);
            var nfe = result.Value.Movimento.MovimentoFiscal.Nfe;
            Assert.Equal(100, nfe.Status);
            Assert.False(string.IsNullOrWhiteSpace(nfe.NumeroProtocolo));
            // The access key starts with the state code, the year and month of emission and the
            // issuer's CNPJ digits, so the year and month come from today's date.
            Assert.StartsWith($"35{DateTime.Now:yyMM}11222333000181", nfe.Chave);
        }

        [Fact]
        public async Task EnviarNfe_AuthorizesTheNfceThePdvFinishes()
        {
            var session = Sessao();
            // The series is saved with a last number of 40, so the sale the PDV numbers from it
            // becomes 41.
            var serie = await ApiHandler.SerieDocumentoFiscalController().Save(new SerieDocumentoFiscalDTO { Serie = 2, UltimoNumero = 40 });
            var nfce = new NaturezaOperacaoDTO { Descricao = "Venda ao consumidor", ModeloDocumentoFiscal = ModeloDocumentoFiscal.NFCe, NaturezaMovimento = NaturezaMovimento.Saida, FinalidadeEmissaoNfe = FinalidadeEmissaoNfe.Normal, IndicadorPresencaComprador = IndicadorPresencaComprador.Presencial, OperacaoFiscal = true, EmpresaEmitente = true };
            session.SetPdv(new PdvDTO { SerieDocumentoFiscal = serie.Value, ConfiguracaoPdv = new ConfiguracaoPdvDTO { NaturezaVenda = nfce } });
            var pdv = new PdvMovimento(session);
            pdv.AbrirVenda(PdvVenda.Venda);
            pdv.SetCliente(new ClienteDTO { Nome = "Consumidor", DocIdentificacao = "999.999.999-99", Natureza = NaturezaPessoa.PessoaFisica });
            var produto = Produto();
            produto.PrecoBase = 100;
            // Two lines of the same product at 100.00, with quantities 2 and 1, give 300.00 of
            // sales and 54.00 of ICMS at 18%.
            pdv.AddItem(produto.ToItemVenda()!, 2, UnidadeMedida.Unidade);
            pdv.AddItem(produto.ToItemVenda()!, 1, UnidadeMedida.Unidade);

            // FinalizarOperacao fills, configures and numbers the movement, then hands it to the NF-e sender window,
            // which cannot open here: the movement it holds is sent as that window sends it.
            await Record.ExceptionAsync(pdv.FinalizarOperacao);
            // Reads the private _movimento field by name; if the field is renamed, GetField
            // returns null and the test fails here.
            var movimento = (MovimentoDTO)typeof(PdvMovimento).GetField("_movimento", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(pdv)!;
            var result = await new NfeHelper(session).EnviarNfe(movimento, null!);

            Assert.True(result.IsSuccess, result.Error?.ToString());
            Assert.Equal(100, result.Value.Movimento.MovimentoFiscal.Nfe.Status);
            // One past the series' UltimoNumero of 40.
            Assert.Equal("41", result.Value.Movimento.Numero);
            Assert.Equal(54m, result.Value.Movimento.MovimentoFiscal.ICMSTotal.Valor);
        }

        [Fact]
        public void ValidarNfe_ReportsTheItemWithoutTaxation()
        {
            var movimento = Movimento(2);
            // Only item 1 loses its ICMS and IPI; item 2 stays fully taxed and so adds no errors.
            movimento.Itens[0].ItemMovimentoFiscal.Icms = null!;
            movimento.Itens[0].ItemMovimentoFiscal.Ipi = null!;

            var validacao = movimento.ValidarNfe(Empresa());

            Assert.False(validacao.IsValid);
            // The errors must be exactly these two, in this order: ICMS first, then IPI, each
            // naming the product's code and description.
            Assert.Equal(["Tributação do ICMS não informada para o Item: 7 - Parafuso sextavado", "Tributação do IPI não informada para o Item: 7 - Parafuso sextavado"], validacao.Errors);
        }
    }
}
