using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace NFSe.Helpers;

/// <summary>
/// Serialization, signing and schema validation of the NFS-e documents.
/// </summary>
public static class XmlHelper
{
    /// <summary>
    /// Serializes without an XML declaration, so the text can be loaded, saved and sent as it is.
    /// </summary>
    public static string ToXmlString(object obj)
    {
        var writer = new StringWriter();
        using (var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
        {
            new XmlSerializer(obj.GetType()).Serialize(xmlWriter, obj);
        }

        return writer.ToString();
    }

    public static T FromXmlString<T>(string xml)
    {
        using var reader = new StringReader(xml);
        return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
    }

    /// <summary>
    /// Signs, in the file at path, the element whose Id the reference ("#A41") names: an enveloped
    /// XML-DSig signature with the certificate's private key and the certificate in KeyInfo, placed
    /// right after that element. The element is the index-th one named tag, and it must carry the Id.
    /// </summary>
    public static void SignXml(string path, X509Certificate2 certificado, string reference, string tag, int index = 0)
    {
        var doc = new XmlDocument { PreserveWhitespace = true };
        doc.Load(path);

        var element = doc.GetElementsByTagName(tag, "*")[index] as XmlElement;
        if (element == null || "#" + element.GetAttribute("Id") != reference)
        {
            throw new Exception($"Elemento {tag} com Id {reference.TrimStart('#')} não encontrado no XML.");
        }

        var signedXml = new SignedXml(doc) { SigningKey = certificado.GetRSAPrivateKey() };
        var xmlReference = new Reference(reference);
        xmlReference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
        xmlReference.AddTransform(new XmlDsigC14NTransform());
        signedXml.AddReference(xmlReference);
        signedXml.KeyInfo = new KeyInfo();
        signedXml.KeyInfo.AddClause(new KeyInfoX509Data(certificado));
        signedXml.ComputeSignature();

        element.ParentNode!.InsertAfter(doc.ImportNode(signedXml.GetXml(), true), element);
        doc.Save(path);
    }

    /// <summary>
    /// Validates the document against the schema files; the first error or warning throws.
    /// </summary>
    public static void ValidateXml(XmlDocument doc, string[] schemas)
    {
        var schemaSet = new XmlSchemaSet();
        foreach (var schema in schemas)
        {
            using var reader = XmlReader.Create(File.OpenRead(schema));
            schemaSet.Add(null, reader);
        }

        doc.Schemas = schemaSet;
        doc.Validate((_, e) => throw new XmlSchemaValidationException(e.Message, e.Exception));
    }
}
