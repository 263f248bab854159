/*
 * Converts between the NFe library's processed-invoice objects and the domain DTOs. ToXmlNfe
 * flattens an nfeProc into an XmlNfeDTO holding the identification data, the protocol fields and
 * the serialized invoice XML. ToProtNfe goes the other way, rebuilding a protNFe from the protocol
 * fields kept on an NfeDTO.
 */
using Dominio.DTO;
using NFe.Classes;
using NFe.Classes.Protocolo;
using NFe.Utils.NFe;

namespace Single.Extensions;

public static class NfeProcExtensions
{
    public static XmlNfeDTO ToXmlNfe(this nfeProc nfeProc)
    {
        var xmlNfe = new XmlNfeDTO();

        // The key drops every "NFe" occurrence from infNFe.Id, so "NFe123" becomes "123". Enum
        // fields are plain numeric casts, so the domain enums must share the library's values. The
        // nullable casts keep absent optional indicators null.
        var nfe = new NfeDTO
        {
            Chave = nfeProc.NFe.infNFe.Id.Replace("NFe", string.Empty),
            DataContingencia = nfeProc.NFe.infNFe.ide.dhCont.LocalDateTime,
            FinalidadeEmissaoNfe = (Dominio.Enumerations.FinalidadeEmissaoNfe)nfeProc.NFe.infNFe.ide.finNFe,
            FormatoImpressaoDanfe = (Dominio.Enumerations.FormatoImpressaoDanfe)nfeProc.NFe.infNFe.ide.tpImp,
            IdentificacaoAmbiente = (Dominio.Enumerations.IdentificacaoAmbiente)nfeProc.NFe.infNFe.ide.tpAmb,
            IdentificadorLocalDestinoOperacao = (Dominio.Enumerations.IdentificadorLocalDestinoOperacao?)nfeProc.NFe.infNFe.ide.idDest,
            IndicadorPagamento = (Dominio.Enumerations.IndicadorPagamento?)nfeProc.NFe.infNFe.ide.indPag,
            IndicadorPresencaComprador = (Dominio.Enumerations.IndicadorPresencaComprador?)nfeProc.NFe.infNFe.ide.indPres,
            JustificativaContingencia = nfeProc.NFe.infNFe.ide.xJust,
            OperacaoConsumidor = (Dominio.Enumerations.OperacaoConsumidor?)nfeProc.NFe.infNFe.ide.indFinal,
            Numero = (int)nfeProc.NFe.infNFe.ide.nNF,
            ProcessoEmissaoNfe = (Dominio.Enumerations.ProcessoEmissaoNfe)nfeProc.NFe.infNFe.ide.procEmi,
            TipoEmissaoNfe = (Dominio.Enumerations.TipoEmissaoNfe)nfeProc.NFe.infNFe.ide.tpEmis,
            RegimeTributario = (Dominio.Enumerations.CodigoRegimeTributario)nfeProc.NFe.infNFe.emit.CRT,
            ModeloDocumento = (Dominio.Enumerations.ModeloDocumentoFiscal)nfeProc.NFe.infNFe.ide.mod,
            QrCode = nfeProc.NFe.infNFeSupl?.qrCode,
            LinkConsulta = nfeProc.NFe.infNFeSupl?.urlChave
        };

        // Without a protocol on the proc, these protocol fields keep their DTO defaults.
        if (nfeProc.protNFe != null)
        {
            nfe.NumeroProtocolo = nfeProc.protNFe.infProt.nProt;
            nfe.Status = nfeProc.protNFe.infProt.cStat;
            nfe.VersaoAplicacao = nfeProc.protNFe.infProt.verAplic;
            nfe.DigestValue = nfeProc.protNFe.infProt.digVal;
            nfe.xMotivo = nfeProc.protNFe.infProt.xMotivo;
            // Reception time is stored as UTC, while DataContingencia above takes local time.
            nfe.DataRecebimento = nfeProc.protNFe.infProt.dhRecbto.UtcDateTime;
        }

        // Only the NFe element is serialized, not the nfeProc wrapper, so this XML carries no
        // protocol.
        xmlNfe.Xml = ExtNFe.ObterXmlString(nfeProc.NFe);
        xmlNfe.Nfe = nfe;

        return xmlNfe;
    }

    /// <summary>
    /// Mirrors the protocol block above. A missing DataRecebimento falls back to the current local
    /// time, and the environment cast relies on matching numeric enum values.
    /// </summary>
    public static protNFe ToProtNfe(this NfeDTO nfe) => new()
    {
        versao = "4.00",
        infProt = new infProt
        {
            chNFe = nfe.Chave,
            cStat = nfe.Status,
            dhRecbto = nfe.DataRecebimento ?? DateTime.Now,
            digVal = nfe.DigestValue,
            nProt = nfe.NumeroProtocolo,
            tpAmb = (DFe.Classes.Flags.TipoAmbiente)nfe.IdentificacaoAmbiente,
            verAplic = nfe.VersaoAplicacao,
            xMotivo = nfe.xMotivo
        }
    };
}
