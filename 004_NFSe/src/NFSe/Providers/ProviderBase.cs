/*
 * Base for NFSe providers: keeps the configuration and builds the request objects that subclasses
 * serialize, sign and send. The public operations, GetVersao, GetSchemas and Imprimir throw until
 * overridden. The Ids set here (L plus the lot number, P1, S1) are the ones ABRASFBase references
 * when signing, so both sides must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NFSe.Config;
using NFSe.Model;

namespace NFSe.Providers;

public abstract class ProviderBase(ConfigNfse config) : IProvider
{
    /// <summary>
    /// Read by the lot and query builders and by subclasses for paths, certificate, credentials and
    /// endpoints.
    /// </summary>
    protected ConfigNfse ConfigNfse { get; set; } = config;

    /// <summary>
    /// The public operations throw NotImplementedException here; ABRASFBase overrides all four.
    /// </summary>
    public virtual Task<EnviarLoteRpsResposta> EnviarLoteRps(int numLote, List<DeclaracaoPrestacaoServico> servicos)
    {
        throw new NotImplementedException();
    }

    public virtual Task<ConsultarLoteRpsResposta> ConsultarLoteRps(string protocolo)
    {
        throw new NotImplementedException();
    }

    public virtual Task<SubstituirNfseResposta> SubstituirNfse(DeclaracaoPrestacaoServico servico, string numero)
    {
        throw new NotImplementedException();
    }

    public virtual Task<CancelarNfseResposta> CancelarNfse(DeclaracaoPrestacaoServico servico, string numero)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// QuantidadeRps is servicos.Count, and ListaRps wraps each declaration's
    /// InfDeclaracaoPrestacaoServico in a new Rps in list order, so the two always agree; an empty
    /// list gives 0 and no entries.
    /// </summary>
    protected virtual EnviarLoteRpsEnvio GerarEnviarLoteRpsEnvio(int numLote, List<DeclaracaoPrestacaoServico> servicos)
    {
        // Provider tax number and registration come from ConfigNfse.Prestador, not from the
        // declarations; lot 7 gets Id L7.
        return new EnviarLoteRpsEnvio
        {
            LoteRps = new LoteRps
            {
                Versao = GetVersao(),
                QuantidadeRps = servicos.Count,
                NumeroLote = numLote,
                ListaRps = servicos.Select(x => new Rps
                    {
                        InfDeclaracaoPrestacaoServico = x.InfDeclaracaoPrestacaoServico
                    })
                    .ToList(),
                CpfCnpj = ConfigNfse.Prestador.IdentificacaoPrestador.CpfCnpj,
                InscricaoMunicipal = ConfigNfse.Prestador.IdentificacaoPrestador.InscricaoMunicipal,
                Id = $"L{numLote}"
            }
        };
    }

    protected virtual ConsultarLoteRpsEnvio GerarConsultarLoteRpsEnvio(string protocolo)
    {
        return new ConsultarLoteRpsEnvio
        {
            Prestador = ConfigNfse.Prestador.IdentificacaoPrestador,
            Protocolo = protocolo
        };
    }

    /// <summary>
    /// The old note is identified by numero plus the service municipality and the provider
    /// registration and tax number read from the new declaration, which also goes whole into Rps.
    /// </summary>
    protected virtual SubstituirNfseEnvio GerarSubstituirNfseEnvio(DeclaracaoPrestacaoServico declaracaoPrestacaoServico, string numero)
    {
        // The reason code is always ErroEmissao, and the order and the replacement get the
        // constant Ids P1 and S1.
        return new SubstituirNfseEnvio
        {
            SubstituicaoNfse = new SubstituicaoNfse
            {
                Pedido = new PedidoCancelamento
                {
                    InfPedidoCancelamento = new InfPedidoCancelamento
                    {
                        CodigoCancelamento = CodigoCancelamentoNfse.ErroEmissao,
                        IdentificacaoNfse = new IdentificacaoNfse
                        {
                            CodigoMunicipio = declaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.CodigoMunicipio,
                            InscricaoMunicipal = declaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Prestador.InscricaoMunicipal,
                            CpfCnpj = declaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Prestador.CpfCnpj,
                            Numero = numero
                        },
                        Id = "P1"
                    }
                },
                Id = "S1",
                Rps = declaracaoPrestacaoServico
            }
        };
    }

    /// <summary>
    /// Same order as in a replacement, with the fixed ErroEmissao code and Id P1 but no replacement
    /// wrapper; the declaration only supplies identifying data.
    /// </summary>
    protected virtual CancelarNfseEnvio GerarCancelarNfseEnvio(DeclaracaoPrestacaoServico declaracaoPrestacaoServico, string numero)
    {
        return new CancelarNfseEnvio
        {
            Pedido = new PedidoCancelamento
            {
                InfPedidoCancelamento = new InfPedidoCancelamento
                {
                    CodigoCancelamento = CodigoCancelamentoNfse.ErroEmissao,
                    IdentificacaoNfse = new IdentificacaoNfse
                    {
                        CodigoMunicipio = declaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.CodigoMunicipio,
                        InscricaoMunicipal = declaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Prestador.InscricaoMunicipal,
                        CpfCnpj = declaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Prestador.CpfCnpj,
                        Numero = numero
                    },
                    Id = "P1"
                }
            }
        };
    }

    /// <summary>
    /// The base throws NotImplementedException, which also makes GetCabecalho and
    /// GerarEnviarLoteRpsEnvio throw unless a subclass overrides this.
    /// </summary>
    protected virtual string GetVersao()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Returns the schema file paths used for validation; the base throws a plain Exception.
    /// </summary>
    public virtual string[] GetSchemas()
    {
        throw new Exception();
    }

    protected virtual string GetCabecalho()
    {
        // GetVersao is called twice, once for the versao attribute and once for the versaoDados
        // element, so for 2.02 both read 2.02.
        return $"<cabecalho versao=\"{GetVersao()}\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><versaoDados>{GetVersao()}</versaoDados></cabecalho>";
    }

    /// <summary>
    /// Saatri overrides this with a download; here it throws NotImplementedException.
    /// </summary>
    public virtual Task<byte[]> Imprimir(string numero, string codigoVerificacao)
    {
        throw new NotImplementedException();
    }
}
