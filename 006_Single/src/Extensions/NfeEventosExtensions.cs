/*
 * Converts responses from NFe web service library types into the application's DTOs. The
 * distribution-response mapper decompresses each document in the returned batch and recognizes it
 * by its root XML element. It merges summaries, event results and full notes into one entry per
 * access key, and skips keys whose 14 characters from index 6 equal the company document. Event
 * results inside it go through the retEvento overload of ToDTO. The other overloads copy fields of
 * a single event or number-invalidation response, casting numeric codes to domain enumerations.
 */
using Dominio.DTO;
using Dominio.Enumerations;

using DFe.Utils;

using NFe.Classes.Servicos.DistribuicaoDFe;
using NFe.Classes.Servicos.DistribuicaoDFe.Schemas;
using NFe.Servicos.Retorno;

namespace Single.Extensions;

public static class NfeEventosExtensions
{
    /// <summary>
    /// Header fields are copied first, then Nfes starts empty and gains at most one entry per key,
    /// whether a note's summary, events or full XML arrive first.
    /// </summary>
    public static RetornoNfeDistDFeDTO ToDTO(this RetornoNfeDistDFeInt retornoNfeDistDFe, string docEmpresa)
    {
        var retWs = new RetornoNfeDistDFeDTO()
        {
            cStat = retornoNfeDistDFe.Retorno.cStat,
            ultNSU = retornoNfeDistDFe.Retorno.ultNSU,
            maxNSU = retornoNfeDistDFe.Retorno.maxNSU,
            dhResp = retornoNfeDistDFe.Retorno.dhResp,
            verAplic = retornoNfeDistDFe.Retorno.verAplic,
            xMotivo = retornoNfeDistDFe.Retorno.xMotivo,
            Nfes = new()
        };


        foreach (var item in retornoNfeDistDFe.Retorno.loteDistDFeInt)
        {
            string chave = string.Empty;

            // Each item's XmlNfe is decompressed to an XML string; a document starting with none
            // of the three handled root tags is passed over and adds nothing.
            var doc = Compressao.Unzip(item.XmlNfe);

            //Se for um resumo de NFe
            if (doc.StartsWith("<resNFe"))
            {
                var resumo = FuncoesXml.XmlStringParaClasse<resNFe>(doc);

                chave = resumo.chNFe;

                // A key shorter than 20 characters makes Substring throw; when the 14 characters
                // starting at index 6 equal docEmpresa the document is skipped entirely.
                if (chave.Substring(6, 14) == docEmpresa)
                    continue;

                // Linear search by key, so documents for the same note within one batch merge into
                // the existing entry instead of duplicating it.
                var manifesto = retWs.Nfes.Where(x => x.Chave == chave).FirstOrDefault();
                if (manifesto is null)
                {
                    // DataEmissao is set only when the entry is created here; if an event created
                    // the entry earlier, this summary adds no date.
                    manifesto = new ManifestacaoDestinatarioDTO()
                    {
                        Chave = chave,
                        DataEmissao = resumo.dhEmi
                    };
                    retWs.Nfes.Add(manifesto);
                }
            }
            //Se for um resultado de manifestacao
            else if (doc.StartsWith("<procEventoNFe"))
            {
                var procEvento = FuncoesXml.XmlStringParaClasse<procEventoNFe>(doc);

                chave = procEvento.evento.infEvento.chNFe;

                if (chave.Substring(6, 14) == docEmpresa)
                    continue;

                var manifesto = retWs.Nfes.Where(x => x.Chave == chave).FirstOrDefault();
                if (manifesto is null)
                {
                    manifesto = new ManifestacaoDestinatarioDTO()
                    {
                        Chave = chave,
                    };
                    retWs.Nfes.Add(manifesto);
                }
                // The list is created on the first event for the key, and every later event for
                // the same key is appended to it.
                manifesto.Eventos ??= [];

                // Resolves to the overload taking the distribution-schema retEvento, which does
                // not copy CPFDest.
                manifesto.Eventos.Add(procEvento.retEvento.ToDTO());
            }
            //Se for uma nota inteira
            else if (doc.StartsWith("<nfeProc"))
            {
                var nota = FuncoesXml.XmlStringParaClasse<NFe.Classes.nfeProc>(doc);

                chave = nota.protNFe.infProt.chNFe;

                if (chave.Substring(6, 14) == docEmpresa)
                    continue;

                var manifesto = retWs.Nfes.Where(x => x.Chave == chave).FirstOrDefault();
                if (manifesto is null)
                {
                    manifesto = new ManifestacaoDestinatarioDTO()
                    {
                        Chave = chave,
                        DataEmissao = nota.NFe.infNFe.ide.dhEmi.LocalDateTime
                    };
                    retWs.Nfes.Add(manifesto);
                }

                // A later full note with the same key overwrites Xml, leaving the last one in the
                // batch.
                manifesto.Xml = nota.ToXmlNfe();
            }
        }

        return retWs;
    }
    /// <summary>
    /// Maps an event result from the distribution schema; tpEvento is cast to the non-nullable
    /// enumeration and CPFDest is not copied.
    /// </summary>
    public static RetornoEventoNfeDTO ToDTO(this retEvento retornoEvento)
    {
        return new RetornoEventoNfeDTO()
        {
            chNFe = retornoEvento.infEvento.chNFe,
            CNPJDest = retornoEvento.infEvento.CNPJDest,
            cOrgao = retornoEvento.infEvento.cOrgao.ToString(),
            cStat = retornoEvento.infEvento.cStat,
            dhRegEvento = retornoEvento.infEvento.dhRegEvento,
            emailDest = retornoEvento.infEvento.emailDest,
            nProt = retornoEvento.infEvento.nProt,
            nSeqEvento = retornoEvento.infEvento.nSeqEvento,
            tpAmb = (IdentificacaoAmbiente)retornoEvento.infEvento.tpAmb,
            tpEvento = (TipoEventoNfe)retornoEvento.infEvento.tpEvento,
            verAplic = retornoEvento.infEvento.verAplic,
            xEvento = retornoEvento.infEvento.xEvento,
            xMotivo = retornoEvento.infEvento.xMotivo,
        };
    }
    /// <summary>
    /// Maps an event result from the event service type; unlike the overload above it copies
    /// CPFDest and casts tpEvento to a nullable enumeration.
    /// </summary>
    public static RetornoEventoNfeDTO ToDTO(this NFe.Classes.Servicos.Evento.retEvento retornoEvento) => new RetornoEventoNfeDTO()
    {
        chNFe = retornoEvento.infEvento.chNFe,
        CNPJDest = retornoEvento.infEvento.CNPJDest,
        cOrgao = retornoEvento.infEvento.cOrgao.ToString(),
        CPFDest = retornoEvento.infEvento.CPFDest,
        cStat = retornoEvento.infEvento.cStat,
        dhRegEvento = retornoEvento.infEvento.dhRegEvento,
        emailDest = retornoEvento.infEvento.emailDest,
        nProt = retornoEvento.infEvento.nProt,
        nSeqEvento = retornoEvento.infEvento.nSeqEvento,
        tpAmb = (IdentificacaoAmbiente)retornoEvento.infEvento.tpAmb,
        tpEvento = (Dominio.Enumerations.TipoEventoNfe?)retornoEvento.infEvento.tpEvento,
        verAplic = retornoEvento.infEvento.verAplic,
        xEvento = retornoEvento.infEvento.xEvento,
        xMotivo = retornoEvento.infEvento.xMotivo,
    };
    /// <summary>
    /// Maps a number-invalidation response; cUF and mod become nullable values, and idMovimento is
    /// stored as MovimentoId to tie the result to the caller's record.
    /// </summary>
    public static RetornoInutilizacaoNfeDTO ToDTO(this RetornoNfeInutilizacao retornoInutilizacao, Guid idMovimento) => new RetornoInutilizacaoNfeDTO()
    {
        ano = retornoInutilizacao.Retorno.infInut.ano,
        CNPJ = retornoInutilizacao.Retorno.infInut.CNPJ,
        cStat = retornoInutilizacao.Retorno.infInut.cStat,
        cUF = (int?)retornoInutilizacao.Retorno.infInut.cUF,
        dhRecbto = retornoInutilizacao.Retorno.infInut.dhRecbto,
        IdStr = retornoInutilizacao.Retorno.infInut.Id,
        mod = (ModeloDocumentoFiscal?)retornoInutilizacao.Retorno.infInut.mod,
        nFFin = retornoInutilizacao.Retorno.infInut.nNFFin,
        nFIni = retornoInutilizacao.Retorno.infInut.nNFIni,
        nProt = retornoInutilizacao.Retorno.infInut.nProt,
        serie = retornoInutilizacao.Retorno.infInut.serie,
        tpAmb = (IdentificacaoAmbiente)retornoInutilizacao.Retorno.infInut.tpAmb,
        verAplic = retornoInutilizacao.Retorno.infInut.verAplic,
        xMotivo = retornoInutilizacao.Retorno.infInut.xMotivo,

        MovimentoId = idMovimento
    };
}
