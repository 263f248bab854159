/*
 * Translates the NF-e settings and session data into the ConfiguracaoServico used by the NFe.Utils
 * library. Both public entry points share GetConfiguracaoServico, which fills in the certificate,
 * state, environment, layout, emission type and local schema and XML folders. Each entry point
 * then sets ModeloDocumento to NF-e or NFC-e. The static mappers GetEstado, GetModeloDocumento and
 * GetTipoAmbiente turn domain values into DFe enums and fall back to a default for unmatched
 * input.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using NFe.Utils;
using Single.Helper;
using Single.Services;
using System;
using System.Linq;
using System.Net;

namespace Single.Extensions
{
    public static class ConfiguracaoNfeExtensions
    {
        public static ConfiguracaoServico? ToConfiguracaoServicoNfe(this ConfiguracaoNfeDTO configuracaoNfe, ISessionService session)
        {
            // A null DTO gives null instead of a configuration.
            if (configuracaoNfe == null)
            {
                return null;
            }

            var result = GetConfiguracaoServico(configuracaoNfe, session);
            result.ModeloDocumento = GetModeloDocumento(ModeloDocumentoFiscal.NFe);

            return result;
        }

        private static ConfiguracaoServico GetConfiguracaoServico(ConfiguracaoNfeDTO configuracaoNfe, ISessionService session)
        {
            // The object from ConfiguracaoServico.Instancia is changed in place and returned
            // rather than built anew, so the caller's ModeloDocumento assignment lands on that
            // same object.
            var configServico = ConfiguracaoServico.Instancia;

            // Takes the serial of the first certificate stored for the session's company; the
            // null-conditional chain leaves Serial null when there is no certificate list or no
            // match.
            configServico.Certificado.Serial = session.Settings.Certificate?.Where(x => x.IdEmpresa == session.Empresa.Id)?.FirstOrDefault()?.Certificado;
            // The state comes from the company address UF, not from the NF-e settings.
            configServico.cUF = GetEstado(session.Empresa.Endereco.UF);
            configServico.RemoverAcentos = true;
            configServico.ProtocoloDeSeguranca = SecurityProtocolType.SystemDefault;
            // Environment comes from the DTO through GetTipoAmbiente, so anything but Producao
            // ends up as homologation.
            configServico.tpAmb = GetTipoAmbiente(configuracaoNfe.IdentificacaoAmbiente);
            configServico.DefineVersaoServicosAutomaticamente = true;
            configServico.VersaoLayout = DFe.Classes.Flags.VersaoServico.Versao400;
            configServico.tpEmis = NFe.Classes.Informacoes.Identificacao.Tipos.TipoEmissao.teNormal;
            // Schemas are verified before the schema and NF-e XML folders are set to the fixed
            // LocalFileHelper paths.
            LocalFileHelper.VerifySchemas();
            configServico.DiretorioSchemas = LocalFileHelper.PATHSCHEMAS;
            configServico.DiretorioSalvarXml = LocalFileHelper.PATHNFEXML;
            configServico.SalvarXmlServicos = true;
            configServico.TimeOut = 10000;

            return configServico;
        }

        /// <summary>
        /// Builds the same configuration as the NF-e path but with NFC-e as the document model.
        /// </summary>
        public static ConfiguracaoServico? ToConfiguracaoServicoNfce(this ConfiguracaoNfeDTO configuracaoNfe, ISessionService session)
        {
            var result = GetConfiguracaoServico(configuracaoNfe, session);
            result.ModeloDocumento = GetModeloDocumento(ModeloDocumentoFiscal.NFCe);

            return result;
        }

        public static DFe.Classes.Entidades.Estado GetEstado(string uf)
        {
            // Matching ignores case through ToUpper, so "sp" gives Estado.SP; any code not listed
            // maps to Estado.EX.
            return uf.ToUpper() switch
            {
                "AC" => DFe.Classes.Entidades.Estado.AC,
                "AL" => DFe.Classes.Entidades.Estado.AL,
                "AM" => DFe.Classes.Entidades.Estado.AM,
                "AN" => DFe.Classes.Entidades.Estado.AN,
                "AP" => DFe.Classes.Entidades.Estado.AP,
                "BA" => DFe.Classes.Entidades.Estado.BA,
                "CE" => DFe.Classes.Entidades.Estado.CE,
                "DF" => DFe.Classes.Entidades.Estado.DF,
                "ES" => DFe.Classes.Entidades.Estado.ES,
                "GO" => DFe.Classes.Entidades.Estado.GO,
                "MA" => DFe.Classes.Entidades.Estado.MA,
                "MG" => DFe.Classes.Entidades.Estado.MG,
                "MS" => DFe.Classes.Entidades.Estado.MS,
                "MT" => DFe.Classes.Entidades.Estado.MT,
                "PA" => DFe.Classes.Entidades.Estado.PA,
                "PB" => DFe.Classes.Entidades.Estado.PB,
                "PE" => DFe.Classes.Entidades.Estado.PE,
                "PI" => DFe.Classes.Entidades.Estado.PI,
                "PR" => DFe.Classes.Entidades.Estado.PR,
                "RJ" => DFe.Classes.Entidades.Estado.RJ,
                "RN" => DFe.Classes.Entidades.Estado.RN,
                "RO" => DFe.Classes.Entidades.Estado.RO,
                "RR" => DFe.Classes.Entidades.Estado.RR,
                "RS" => DFe.Classes.Entidades.Estado.RS,
                "SC" => DFe.Classes.Entidades.Estado.SC,
                "SP" => DFe.Classes.Entidades.Estado.SP,
                "TO" => DFe.Classes.Entidades.Estado.TO,
                _ => DFe.Classes.Entidades.Estado.EX
            };
        }

        public static DFe.Classes.Flags.ModeloDocumento GetModeloDocumento(ModeloDocumentoFiscal modeloDocumentoFiscal)
        {
            // Values without a listed case fall back to NF-e.
            return modeloDocumentoFiscal switch
            {
                ModeloDocumentoFiscal.NFe => DFe.Classes.Flags.ModeloDocumento.NFe,
                ModeloDocumentoFiscal.CTe => DFe.Classes.Flags.ModeloDocumento.CTe,
                ModeloDocumentoFiscal.NFCe => DFe.Classes.Flags.ModeloDocumento.NFCe,
                ModeloDocumentoFiscal.MDFe => DFe.Classes.Flags.ModeloDocumento.MDFe,
                ModeloDocumentoFiscal.NFSe => DFe.Classes.Flags.ModeloDocumento.CTeOS,
                _ => DFe.Classes.Flags.ModeloDocumento.NFe
            };
        }

        public static DFe.Classes.Flags.TipoAmbiente GetTipoAmbiente(IdentificacaoAmbiente identificacaoAmbiente)
        {
            // Only Producao selects the production environment; Homologacao and any other value
            // select homologation.
            return identificacaoAmbiente switch
            {
                IdentificacaoAmbiente.Producao => DFe.Classes.Flags.TipoAmbiente.Producao,
                IdentificacaoAmbiente.Homologacao => DFe.Classes.Flags.TipoAmbiente.Homologacao,
                _ => DFe.Classes.Flags.TipoAmbiente.Homologacao
            };
        }
    }
}
