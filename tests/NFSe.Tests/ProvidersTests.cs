using System.Text;
using System.Xml.Schema;
using Dominio.Enumerations;
using NFSe.Config;
using NFSe.Model;
using NFSe.Providers;

namespace NFSe.Tests;

/// <summary>
/// The NFS-e jobs through the providers (WebIss, Saatri), built here from a ConfigNfse and a
/// declaration written in the test, against the web service stand-in.
/// </summary>
public class ProvidersTests(NfseWebServiceFixture fixture) : IClassFixture<NfseWebServiceFixture>
{
    /// <summary>
    /// Shared by every test in the class; the tests expect the service to reject an RPS it has
    /// already turned into an NFS-e, so each new declaration needs a number of its own.
    /// </summary>
    private static int _ultimoRps;

    /// <summary>
    /// Interlocked keeps the numbers distinct even if tests run at the same time; the first call
    /// returns 1.
    /// </summary>
    private static int ProximoRps() => Interlocked.Increment(ref _ultimoRps);

    private ConfigNfse CriarConfig(ProvedorNfse provedor)
    {
        var config = new ConfigNfse
        {
            Prestador = new DadosPrestador
            {
                Endereco = new Enderecos { Endereco = "Rua A", Numero = "10", Bairro = "Centro", CodigoMunicipio = 9999999, Uf = "HM", CodigoPais = 1058, Cep = "99999999" },
                NomeFantasia = "Prestador",
                RazaoSocial = "Prestador de Teste Ltda",
                IdentificacaoPrestador = new IdentificacaoPrestador { CpfCnpj = new CpfCnpj { Cnpj = "11222333000181" }, InscricaoMunicipal = "12345" },
                Contato = new Contato { Email = "prestador@teste.example", Telefone = "11999999999" }
            },
            PathXML = fixture.PastaXml,
            LinkBaseImprimir = $"{fixture.UrlHttps}/Relatorio/VisualizarNotaFiscal"
        };
        // WebISS is reached over http and Saatri over https, whose certificate the fixture placed
        // in Root.
        config.WebServiceConfig.SetUrl(provedor == ProvedorNfse.WebISS ? $"{fixture.UrlHttp}/ws/nfse.asmx" : $"{fixture.UrlHttps}/servicos/nfse.svc");
        config.WebServiceConfig.Binding.OpenTimeout = config.WebServiceConfig.Binding.ReceiveTimeout = config.WebServiceConfig.Binding.SendTimeout = new TimeSpan(0, 2, 0);
        config.User = "usuario";
        config.Password = "senha";
        // Picks the signing certificate by serial number from the store where the fixture added
        // it, so this works only after the fixture's InitializeAsync.
        config.SelectCertificado(fixture.CertificadoAssinatura.SerialNumber);
        return config;
    }

    /// <summary>
    /// Returns null for any provider other than these two.
    /// </summary>
    private static IProvider CriarProvider(ProvedorNfse provedor, ConfigNfse config) =>
        provedor == ProvedorNfse.WebISS ? new WebIss(config) : provedor == ProvedorNfse.Saatri ? new Saatri(config) : null;

    /// <summary>
    /// One declaration worth 150.00 with the provider's own data; the RPS id is "A" plus the number
    /// (RPS 5 gives "A5"), and passing a null discriminacao leaves out a required element.
    /// </summary>
    private static DeclaracaoPrestacaoServico Dps(ConfigNfse config, int numeroRps, string discriminacao = "Manutenção de sistema")
    {
        return new DeclaracaoPrestacaoServico
        {
            InfDeclaracaoPrestacaoServico = new InfDeclaracaoPrestacaoServico
            {
                Competencia = DateTime.Today,
                Prestador = config.Prestador.IdentificacaoPrestador,
                Tomador = new DadosTomador
                {
                    RazaoSocial = "Tomador de Teste",
                    IdentificacaoTomador = new IdentificacaoTomador { CpfCnpj = new CpfCnpj { Cpf = "12345678909" } },
                    Contato = new Contato { Email = "tomador@homologacao.example" },
                    Endereco = new Enderecos { CodigoMunicipio = 9999999, Uf = "HM", CodigoPais = 1058 }
                },
                Servico = new DadosServico
                {
                    Valores = new ValoresServico { ValorServicos = 150.00m, Aliquota = null },
                    IssRetido = NFSe.Model.IssRetido.Nao,
                    Discriminacao = discriminacao,
                    MunicipioIncidencia = config.Prestador.Endereco.CodigoMunicipio,
                    CodigoMunicipio = config.Prestador.Endereco.CodigoMunicipio
                },
                OptanteSimplesNacional = OptanteSimplesNacional.SIM,
                IncentivoFiscal = IncentivoFiscal.NaoIncentivador,
                RegimeEspecialTributacao = RegimeEspecialTributacao.MicroempreendedorIndividual,
                Rps = new InfRps
                {
                    Id = $"A{numeroRps}",
                    IdentificacaoRps = new IdentificacaoRps { Tipo = TipoRps.RPS, Serie = "1", Numero = $"{numeroRps}" },
                    Status = StatusRps.Normal,
                    DataEmissao = DateTime.Today
                }
            }
        };
    }

    [Theory]
    [InlineData(ProvedorNfse.WebISS)]
    [InlineData(ProvedorNfse.Saatri)]
    public async Task EnviaConsultaSubstituiECancela(ProvedorNfse provedor)
    {
        var config = CriarConfig(provedor);
        var provider = CriarProvider(provedor, config);
        int[] rps = [ProximoRps(), ProximoRps()];

        var envio = await provider.EnviarLoteRps(7, rps.Select(n => Dps(config, n)).ToList());
        // Lot 7 with two RPS must come back with no messages and must echo the lot number.
        Assert.Empty(envio.ListaMensagemRetorno ?? []);
        Assert.Equal(7, envio.NumeroLote);

        var consulta = await provider.ConsultarLoteRps(envio.Protocolo);
        Assert.Equal(SituacaoLote.Sucesso, consulta.Situacao);
        // The NFS-e come back in the order the RPS were sent, each keeping its RPS number as text.
        Assert.Equal(rps.Select(n => $"{n}"), consulta.ListaNfse.Select(c => c.Nfse.InfNfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero));
        var (primeira, segunda) = (consulta.ListaNfse[0].Nfse.InfNfse, consulta.ListaNfse[1].Nfse.InfNfse);

        // A lot that repeats an RPS already turned into an NFS-e is processed with error, and the reply says why.
        var repetido = await provider.ConsultarLoteRps((await provider.EnviarLoteRps(8, [Dps(config, rps[0])])).Protocolo);
        // Lot 8 resends the first RPS; consulting its protocol must give ProcessadoComErro with
        // exactly the one duplicate message.
        Assert.Equal(SituacaoLote.ProcessadoComErro, repetido.Situacao);
        Assert.Equal("Erro: E10 - RPS já informado.", string.Join("\n", repetido.ListaMensagemRetornoLote));

        var novoRps = ProximoRps();
        // The first NFS-e is replaced using a new RPS; the replacement must get a different NFS-e
        // number and carry the new RPS.
        var substituicao = await provider.SubstituirNfse(Dps(config, novoRps), primeira.Numero);
        var substituidora = substituicao.RetSubstituicao.NfseSubstituidora.CompNfse.Nfse.InfNfse;
        Assert.NotEqual(primeira.Numero, substituidora.Numero);
        Assert.Equal($"{novoRps}", substituidora.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero);

        // The second NFS-e is cancelled with its own RPS, and no messages may come back.
        var cancelamento = await provider.CancelarNfse(Dps(config, rps[1]), segunda.Numero);
        Assert.Empty(cancelamento.ListaMensagemRetorno ?? []);

        // The replaced NFS-e is no longer in force, so it cannot be cancelled.
        var recusa = await provider.CancelarNfse(Dps(config, rps[0]), primeira.Numero);
        // Contains rather than Equal, so only this line of the reply is required.
        Assert.Contains($"NFS-e {primeira.Numero} já está cancelada", string.Join("\n", recusa.ListaMensagemRetorno));
    }

    [Fact]
    public async Task SaatriImprimeANfseEmitida()
    {
        var config = CriarConfig(ProvedorNfse.Saatri);
        var provider = new Saatri(config);
        var envio = await provider.EnviarLoteRps(8, [Dps(config, ProximoRps())]);
        var nfse = (await provider.ConsultarLoteRps(envio.Protocolo)).ListaNfse[0].Nfse.InfNfse;

        // Imprimir takes the number and verification code from the consultation and returns bytes,
        // read here as UTF-8 text.
        var documento = Encoding.UTF8.GetString(await provider.Imprimir(nfse.Numero, nfse.CodigoVerificacao));

        Assert.Contains($"NFS-e {nfse.Numero}", documento);
        Assert.Contains("Manutenção de sistema", documento);
    }

    [Fact]
    public async Task DocumentoSemElementoObrigatorioNaoEEnviado()
    {
        var config = CriarConfig(ProvedorNfse.WebISS);
        var provider = CriarProvider(ProvedorNfse.WebISS, config);

        // With the discriminacao left out, the send must fail with a schema validation error
        // instead of returning a reply.
        await Assert.ThrowsAsync<XmlSchemaValidationException>(() => provider.EnviarLoteRps(9, [Dps(config, ProximoRps(), discriminacao: null)]));
    }

    [Fact]
    public async Task CancelarNumeroDesconhecidoTrazAMensagemDoServico()
    {
        var config = CriarConfig(ProvedorNfse.WebISS);
        var resposta = await CriarProvider(ProvedorNfse.WebISS, config).CancelarNfse(Dps(config, ProximoRps()), "999999");

        // A number the service is expected not to know: the reply carries its not-found error,
        // with messages joined line by line.
        Assert.Equal("Erro: E3 - NFS-e 999999 não encontrada.", string.Join("\n", resposta.ListaMensagemRetorno));
    }

    [Fact]
    public async Task ConsultaDeProtocoloDesconhecidoFicaNaoRecebida()
    {
        var resposta = await CriarProvider(ProvedorNfse.Saatri, CriarConfig(ProvedorNfse.Saatri)).ConsultarLoteRps("protocolo-inexistente");

        // An unknown protocol must give NaoRecebido plus at least one message, not an exception.
        Assert.Equal(SituacaoLote.NaoRecebido, resposta.Situacao);
        Assert.NotEmpty(resposta.ListaMensagemRetorno);
    }
}
