/*
 * Builds NFS-e service declarations from service DTOs. Each ServicoDTO is combined with prestador
 * data derived from the NFS-e configuration and the session to fill the tomador, service values
 * and RPS identification. The list overload maps every item through the single-item method. Only
 * in the homologation environment does it then overwrite each tomador email on the finished list,
 * which leaves the per-item mapping independent of environment.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using NFSe.Model;
using Single.Helper;
using Single.Services;

namespace Single.Extensions;

public static class NfseExtensions
{
    /// <summary>
    /// Competencia and the RPS emission date both use today's date with no time part. Service and
    /// incidence municipality come from the prestador address, so they are null when that address
    /// is absent. ValorServicos is rounded to two places away from zero (10.005 becomes 10.01). A
    /// zero aliquota is sent as null. ItemListaServico and CodigoTributacaoMunicipio both take the
    /// same activity code. The RPS Id prefixes "A" to the number, so 15 gives "A15", and a missing
    /// number gives "A" with an empty Numero.
    /// </summary>
    public static DeclaracaoPrestacaoServico ToDeclaracaoPrestacaoServico(this ServicoDTO servico,
        ConfiguracaoNfseDTO configuracaoNfse, ISessionService sessionService)
    {
        // Converted on every call, so the list overload repeats this conversion once per service.
        var config = configuracaoNfse.ToConfigNfse(sessionService);

        // The tomador document goes to Cnpj for PessoaJuridica or Empresa and to Cpf for
        // PessoaFisica; any other nature leaves both null. Only the first email and the first
        // phone are sent. Blank address parts become null instead of empty strings, the complement
        // goes through MaxSize(30), and the UF is kept untrimmed. The municipality code is parsed
        // with int.Parse, so a helper result that is null or not numeric throws and stops the
        // whole mapping.
        var dps = new DeclaracaoPrestacaoServico
        {
            InfDeclaracaoPrestacaoServico = new InfDeclaracaoPrestacaoServico
            {
                Competencia = DateTime.Today,
                Prestador = config.Prestador.IdentificacaoPrestador,
                Tomador = new DadosTomador
                {
                    RazaoSocial = servico.Cliente.Nome,
                    IdentificacaoTomador = new IdentificacaoTomador
                    {
                        CpfCnpj = new CpfCnpj
                        {
                            Cnpj = (servico.Cliente.Natureza is NaturezaPessoa.PessoaJuridica or NaturezaPessoa.Empresa)
                                ? servico.Cliente.DocIdentificacao.RemoveSpecialChars()
                                : null,
                            Cpf = servico.Cliente.Natureza == NaturezaPessoa.PessoaFisica
                                ? servico.Cliente.DocIdentificacao.RemoveSpecialChars()
                                : null
                        }
                    },
                    Contato = new Contato
                    {
                        Email = servico.Cliente.Emails?.FirstOrDefault()?.Endereco?.Trim(),
                        Telefone = servico.Cliente.Telefones?.FirstOrDefault()?.Numero?.Trim()
                    },
                    Endereco = new Enderecos
                    {
                        Bairro = string.IsNullOrWhiteSpace(servico.Cliente.Endereco.Bairro)
                            ? null
                            : servico.Cliente.Endereco.Bairro.Trim(),

                        Cep = string.IsNullOrWhiteSpace(servico.Cliente.Endereco.CEP)
                            ? null
                            : servico.Cliente.Endereco.CEP.RemoveSpecialChars().Trim(),

                        Numero = string.IsNullOrWhiteSpace(servico.Cliente.Endereco.Numero)
                            ? null
                            : servico.Cliente.Endereco.Numero.Trim(),

                        Uf = string.IsNullOrWhiteSpace(servico.Cliente.Endereco.UF)
                            ? null
                            : servico.Cliente.Endereco.UF,

                        Endereco = string.IsNullOrWhiteSpace(servico.Cliente.Endereco.Logradouro)
                            ? null
                            : servico.Cliente.Endereco.Logradouro.Trim(),
                        
                        Complemento = string.IsNullOrWhiteSpace(servico.Cliente.Endereco.Complemento)
                            ? null
                            : servico.Cliente.Endereco.Complemento.Trim().MaxSize(30),

                        CodigoMunicipio = int.Parse(MunicipiosHelper.GetCodigoIBGEMunicipio(
                            servico.Cliente.Endereco.UF, servico.Cliente.Endereco.Cidade)),
                        CodigoPais = 1058
                    }
                },
                Servico = new DadosServico
                {
                    CodigoCnae = servico.Nfse?.Cnae?.CodigoCnae,
                    ItemListaServico = servico.Nfse?.AtividadeMunicipio?.CodigoAtividade,
                    CodigoTributacaoMunicipio = servico.Nfse?.AtividadeMunicipio?.CodigoAtividade,
                    Valores = new ValoresServico
                    {
                        ValorServicos = decimal.Round(servico.ValorServico, 2, MidpointRounding.AwayFromZero),
                        Aliquota = servico.Nfse?.Aliquota == 0 ? null : servico.Nfse?.Aliquota,
                    },
                    ExigibilidadeISS = (NFSe.Model.ExigibilidadeIss?)servico.Nfse?.ExigibilidadeIss,
                    IssRetido = (NFSe.Model.IssRetido?)servico.Nfse?.IssRetido,
                    Discriminacao = servico.Descricao,
                    MunicipioIncidencia = config.Prestador.Endereco?.CodigoMunicipio,
                    CodigoMunicipio = config.Prestador.Endereco?.CodigoMunicipio
                },
                OptanteSimplesNacional = configuracaoNfse.OptanteSimplesNacional,
                IncentivoFiscal = configuracaoNfse.IncentivoFiscal,
                RegimeEspecialTributacao = configuracaoNfse.RegimeEspecialTributacao,
                Rps = new InfRps
                {
                    Id = $"A{servico.Nfse?.Rps?.Numero}",
                    IdentificacaoRps = new IdentificacaoRps
                    {
                        Tipo = TipoRps.RPS,
                        Serie = servico.Nfse?.Rps?.Serie ?? "",
                        Numero = servico.Nfse?.Rps?.Numero ?? ""
                    },
                    Status = StatusRps.Normal,
                    DataEmissao = DateTime.Today
                }
            }
        };

        // Retention details are set only when ISS is withheld; otherwise ResponsavelRetencao and
        // Intermediario stay unset.
        if (dps.InfDeclaracaoPrestacaoServico.Servico.IssRetido == NFSe.Model.IssRetido.Sim)
        {
            dps.InfDeclaracaoPrestacaoServico.Servico.ResponsavelRetencao =
                (NFSe.Model.ResponsavelRetencao?)servico.Nfse?.ResponsavelRetencao;

            if (dps.InfDeclaracaoPrestacaoServico.Servico.ResponsavelRetencao ==
                NFSe.Model.ResponsavelRetencao.OutroResponsavel)
            {
                // The digit count picks the field: 14 digits go to Cnpj and 11 to Cpf. Any other
                // length, or a missing intermediary, leaves both null.
                var docIdentificacao = servico.Nfse.IntermediarioNfse?.DocIdentificacao.RemoveSpecialChars();
                dps.InfDeclaracaoPrestacaoServico.Intermediario = new DadosIntermediario()
                {
                    IdentificacaoIntermediario = new IdentificacaoIntermediario
                    {
                        CpfCnpj = new CpfCnpj
                        {
                            Cnpj = docIdentificacao?.Length == 14 ?  docIdentificacao : null,
                            Cpf = docIdentificacao?.Length == 11 ?  docIdentificacao : null
                        },
                        InscricaoMunicipal = servico.Nfse?.IntermediarioNfse?.InscricaoMunicipal
                    },
                    RazaoSocial = servico.Nfse?.IntermediarioNfse?.RazaoSocial,
                    CodigoMunicipio = servico.Nfse?.IntermediarioNfse?.CodigoMunicipio
                };
            }
        }

        return dps;
    }

    /// <summary>
    /// Empty input yields an empty list. The homologation step runs after mapping, so it sees every
    /// declaration built here.
    /// </summary>
    public static List<DeclaracaoPrestacaoServico> ToDeclaracaoPrestacaoServico(this List<ServicoDTO> servicos,
        ConfiguracaoNfseDTO configuracaoNfse, ISessionService sessionService)
    {
        var result = new List<DeclaracaoPrestacaoServico>();
        foreach (var item in servicos)
        {
            result.Add(item.ToDeclaracaoPrestacaoServico(configuracaoNfse, sessionService));
        }

        if (configuracaoNfse.IdentificacaoAmbiente == IdentificacaoAmbiente.Homologacao)
        {
            Homologacao(result);
        }

        return result;
    }

    /// <summary>
    /// Replaces each tomador email with one fixed address, so homologation submissions carry no
    /// client email.
    /// </summary>
    private static void Homologacao(List<DeclaracaoPrestacaoServico> declaracaoPrestacaoServicos)
    {
        foreach (var declaracaoPrestacaoServico in declaracaoPrestacaoServicos)
        {
            declaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Tomador.Contato.Email =
                "tomador@homologacao.example";
        }
    }
}
