/*
 * Runs the common ABRASF request flow and leaves transport to subclasses. Signed operations
 * serialize a request from the ProviderBase builders, save it under ConfigNfse.PathXML, sign the
 * saved file, read the signed text back, validate it against GetSchemas, and send it with
 * GetCabecalho through a protected overload; the lot query skips saving and signing. Each reply
 * string is deserialized into its response model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using NFSe.Config;
using NFSe.Helpers;
using NFSe.Model;

namespace NFSe.Providers;

public class ABRASFBase(ConfigNfse config) : ProviderBase(config)
{
    public override async Task<EnviarLoteRpsResposta> EnviarLoteRps(int numLote, List<DeclaracaoPrestacaoServico> servicos)
    {
        var envio = GerarEnviarLoteRpsEnvio(numLote, servicos);
        // Lot 7 is saved as Lote7-dd-MM-yyyy.xml with today's date, so resending the same lot on
        // the same day overwrites the file.
        var caminho = Path.Combine(ConfigNfse.PathXML, $"Lote{envio.LoteRps.NumeroLote}-{DateTime.Today:dd-MM-yyyy}.xml");
        var xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(XmlHelper.ToXmlString(envio));
        // Must come before signing: SignXml receives only the path, and the signed text is read
        // back from that file.
        xmlDoc.Save(caminho);

        // Assinar os elementos InfDeclaracaoPrestacaoServico e LoteRps
        var i = 0;
        foreach (var rps in envio.LoteRps.ListaRps)
        {
            // Each RPS is referenced as #A plus its RPS number (RPS 15 gives #A15), with i as its
            // 0-based position in ListaRps; an empty list signs only the lot.
            XmlHelper.SignXml(caminho, ConfigNfse.Certificado, "#A" + rps.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero, "InfDeclaracaoPrestacaoServico", i++);
        }

        // Lot 7 is referenced as #L7, matching the Id L7 that GerarEnviarLoteRpsEnvio assigns.
        XmlHelper.SignXml(caminho, ConfigNfse.Certificado, $"#L{envio.LoteRps.NumeroLote}", "LoteRps");

        var xmlAssinado = File.ReadAllText(caminho);
        xmlDoc.LoadXml(xmlAssinado);
        // Validation runs on the signed text, which is exactly what gets sent.
        XmlHelper.ValidateXml(xmlDoc, GetSchemas());

        var response = await RecepcionarLoteRps(GetCabecalho(), xmlAssinado);
        return XmlHelper.FromXmlString<EnviarLoteRpsResposta>(response);
    }

    public override async Task<ConsultarLoteRpsResposta> ConsultarLoteRps(string protocolo)
    {
        var envio = GerarConsultarLoteRpsEnvio(protocolo);
        var xmlDoc = new XmlDocument();
        // The query is neither saved nor signed; the serialized string is validated and sent as
        // is.
        var xml = XmlHelper.ToXmlString(envio);
        xmlDoc.LoadXml(xml);
        XmlHelper.ValidateXml(xmlDoc, GetSchemas());

        // Two string arguments select the protected transport overload, not this method.
        var response = await ConsultarLoteRps(GetCabecalho(), xml);
        return XmlHelper.FromXmlString<ConsultarLoteRpsResposta>(response);
    }

    public override async Task<SubstituirNfseResposta> SubstituirNfse(DeclaracaoPrestacaoServico declaracaoPrestacaoServico, string numero)
    {
        var envio = GerarSubstituirNfseEnvio(declaracaoPrestacaoServico, numero);
        var caminho = Path.Combine(ConfigNfse.PathXML, $"SubstituirNfse{numero}-{DateTime.Today:dd-MM-yyyy}.xml");
        var xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(XmlHelper.ToXmlString(envio));
        xmlDoc.Save(caminho);

        // Assinar os elementos InfDeclaracaoPrestacaoServico, InfPedidoCancelamento e SubstituicaoNfse
        XmlHelper.SignXml(caminho, ConfigNfse.Certificado, "#A" + declaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero, "InfDeclaracaoPrestacaoServico");
        // #P1 and #S1 match the constant Ids P1 and S1 set by GerarSubstituirNfseEnvio.
        XmlHelper.SignXml(caminho, ConfigNfse.Certificado, "#P1", "InfPedidoCancelamento");
        XmlHelper.SignXml(caminho, ConfigNfse.Certificado, "#S1", "SubstituicaoNfse");

        var xmlAssinado = File.ReadAllText(caminho);
        xmlDoc.LoadXml(xmlAssinado);
        XmlHelper.ValidateXml(xmlDoc, GetSchemas());

        var response = await SubstituirNfse(GetCabecalho(), xmlAssinado);
        return XmlHelper.FromXmlString<SubstituirNfseResposta>(response);
    }

    public override async Task<CancelarNfseResposta> CancelarNfse(DeclaracaoPrestacaoServico servico, string numero)
    {
        var envio = GerarCancelarNfseEnvio(servico, numero);
        // numero names the file, so cancelling the same note twice on one day overwrites it.
        var caminho = Path.Combine(ConfigNfse.PathXML, $"CancelarNfse{numero}-{DateTime.Today:dd-MM-yyyy}.xml");
        var xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(XmlHelper.ToXmlString(envio));
        xmlDoc.Save(caminho);

        // Assinar o elemento InfPedidoCancelamento
        XmlHelper.SignXml(caminho, ConfigNfse.Certificado, "#P1", "InfPedidoCancelamento");

        var xmlAssinado = File.ReadAllText(caminho);
        xmlDoc.LoadXml(xmlAssinado);
        XmlHelper.ValidateXml(xmlDoc, GetSchemas());

        var response = await CancelarNfse(GetCabecalho(), xmlAssinado);
        return XmlHelper.FromXmlString<CancelarNfseResposta>(response);
    }

    /// <summary>
    /// Transport overloads take the header and data XML and return the raw reply; they throw here,
    /// and ABRASF202 and ABRASF203 override all four.
    /// </summary>
    protected virtual Task<string> RecepcionarLoteRps(string cabecalho, string dados)
    {
        throw new NotImplementedException();
    }

    protected virtual Task<string> ConsultarLoteRps(string cabecalho, string dados)
    {
        throw new NotImplementedException();
    }

    protected virtual Task<string> SubstituirNfse(string cabecalho, string dados)
    {
        throw new NotImplementedException();
    }

    protected virtual Task<string> CancelarNfse(string cabecalho, string dados)
    {
        throw new NotImplementedException();
    }
}
