/*
 * Builds the NFSe library's ConfigNfse from the session company and the NFS-e settings, and
 * derives provider web-service and print links from the city and state. ToConfigNfse fills in the
 * provider identity and address from EmpresaDTO. It then sets the service URL, timeouts,
 * credentials and certificate, and finally overrides the address for WebISS homologation. SetLinks
 * writes Link and LinkImprimirNfse back onto the DTO; ToConfigNfse reads those two fields for its
 * service URL and print base.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using NFe.Utils;
using NFSe.Config;
using Serilog;
using Single.Helper;
using Single.Model;
using Single.Services;
using System;
using System.Linq;

namespace Single.Extensions
{
    public static class ConfiguracaoNfseExtensions
    {
        public static ConfigNfse ToConfigNfse(this ConfiguracaoNfseDTO configuracaoNfse, ISessionService service)
        {
            EmpresaDTO empresa = service.Empresa;
            LocalFileHelper.VerifySchemas();

            ConfigNfse result = new ConfigNfse
            {
                Prestador = new NFSe.Model.DadosPrestador
                {
                    Endereco = new NFSe.Model.Enderecos
                    {
                        Bairro = empresa.Endereco.Bairro,
                        Cep = empresa.Endereco.CEP.RemoveSpecialChars(),
                        CodigoMunicipio = int.Parse(MunicipiosHelper.GetCodigoIBGEMunicipio(empresa.Endereco.UF, empresa.Endereco.Cidade)),
                        Endereco = empresa.Endereco.Logradouro,
                        Uf = empresa.Endereco.UF,
                        CodigoPais = 1058, // Fixo para Brasil
                        Complemento = empresa.Endereco.Complemento,
                        Numero = empresa.Endereco.Numero
                    },
                    NomeFantasia = empresa.Fantasia,
                    RazaoSocial = empresa.Nome,
                    IdentificacaoPrestador = new NFSe.Model.IdentificacaoPrestador()
                    {
                        CpfCnpj = new(){
                            Cnpj = (empresa.Natureza == NaturezaPessoa.PessoaJuridica || empresa.Natureza == NaturezaPessoa.MEI) ? empresa.DocIdentificacao.RemoveSpecialChars() : null,
                            Cpf = empresa.Natureza == NaturezaPessoa.PessoaFisica ? empresa.DocIdentificacao.RemoveSpecialChars() : null,
                        },
                        InscricaoMunicipal = empresa.InscricaoMunicipal
                    },
                    Contato = new NFSe.Model.Contato
                    {
                        Email = empresa.Emails?.FirstOrDefault()?.Endereco,
                        Telefone = empresa.Telefones?.FirstOrDefault()?.Numero
                    }
                },
                PathSchema = LocalFileHelper.PATHSCHEMAS,
                PathXML = LocalFileHelper.PATHNFSEXML,
                UltimoLote = configuracaoNfse.UltimoLote,
                LinkBaseImprimir = configuracaoNfse.LinkImprimirNfse
            };

            result.WebServiceConfig.SetUrl(configuracaoNfse.Link);
            // Open, receive and send timeouts are each two minutes.
            result.WebServiceConfig.Binding.OpenTimeout = new TimeSpan(0, 2, 0);
            result.WebServiceConfig.Binding.ReceiveTimeout = new TimeSpan(0, 2, 0);
            result.WebServiceConfig.Binding.SendTimeout = new TimeSpan(0, 2, 0);

            result.User = configuracaoNfse.User;
            result.Password = configuracaoNfse.Password;

            // Uses the first certificate registered for the session company and passes its
            // Certificado value to SelectCertificado.
            Certificate? certificate = service.Settings.Certificate.FirstOrDefault(x => x.IdEmpresa == empresa.Id);
            result.SelectCertificado(certificate.Certificado);

            // This runs after the initializer so that, for WebISS homologation only, the real
            // municipality, CEP and UF are replaced by fixed test values.
            if (configuracaoNfse.IdentificacaoAmbiente == IdentificacaoAmbiente.Homologacao && configuracaoNfse.ProvedorNfse == ProvedorNfse.WebISS)
            {
                result.Prestador.Endereco.CodigoMunicipio = 9999999;
                result.Prestador.Endereco.Cep = "99999999";
                result.Prestador.Endereco.Uf = "HM";
            }

            return result;
        }

        public static void SetLinks(this ConfiguracaoNfseDTO configuracaoNfse, string cidade, string uf)
        {
            // A blank city or UF leaves the DTO untouched, including any existing links.
            if (string.IsNullOrWhiteSpace(cidade) || string.IsNullOrWhiteSpace(uf))
            {
                return;
            }

            // WebISS also forces version v202. The host is the city in lowercase with diacritics
            // removed and spaces dropped, followed by the lowercase UF; "Campo Grande" and "MS"
            // give the host campograndems. Homologation replaces that whole host with homologacao.
            if (configuracaoNfse.ProvedorNfse == ProvedorNfse.WebISS)
            {
                configuracaoNfse.VersaoNfse = VersaoNfse.v202;
                //httpS: //{cidade.NomeSemacento ignore space and lower letter}{estado.Lower}.webiss.com.br/ws/nfse.asmx

                string cidadeUfWebIss = cidade.ToLower().RemoveDiacritics().Replace(" ", "") + uf.ToLower();
                
                if (configuracaoNfse.IdentificacaoAmbiente == IdentificacaoAmbiente.Homologacao)
                {
                    cidadeUfWebIss = "homologacao";
                }

                configuracaoNfse.Link = "https://" + cidadeUfWebIss + ".webiss.com.br/ws/nfse.asmx";
                configuracaoNfse.LinkImprimirNfse = "https://" + cidadeUfWebIss + ".webiss.com.br/externo/nfse/visualizar/";
                //httpS: //{cidade.NomeSemacento ignore space and lower letter}{estado.Lower}.webiss.com.br/externo/nfse/visualizar/
            }
            
            // Saatri uses the city alone, without the UF, and leaves the version unchanged.
            // Homologation adds the homologa- prefix, so "Campo Grande" gives campogrande or
            // homologa-campogrande. Providers other than WebISS and Saatri leave the links
            // unchanged.
            if (configuracaoNfse.ProvedorNfse == ProvedorNfse.Saatri)
            {
                //https://{cidade.NomeSemacento ignore space and lower letter}.saatri.com.br/servicos/nfse.svc

                string cidadeSateri = cidade.ToLower().RemoveDiacritics().Replace(" ", "") ?? "";

                if (configuracaoNfse.IdentificacaoAmbiente == IdentificacaoAmbiente.Homologacao)
                {
                    cidadeSateri = "homologa-" + cidadeSateri;
                }

                configuracaoNfse.Link = "https://" + cidadeSateri + ".saatri.com.br/servicos/nfse.svc";
                configuracaoNfse.LinkImprimirNfse = "https://" + cidadeSateri + ".saatri.com.br/Relatorio/VisualizarNotaFiscal";
            }
        }
    }
}
