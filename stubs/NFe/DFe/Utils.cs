// Stand-in for the NF-e library's DFe.Utils (written from 006_Single's callers).
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace DFe.Utils
{
    public static class FuncoesXml
    {
        /// <summary>Namespace of every NF-e layout element.</summary>
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe";

        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>Parses an XML string whose root is the class's layout element.</summary>
        public static T XmlStringParaClasse<T>(string xml) where T : class
        {
            var serializer = new XmlSerializer(typeof(T), Ns);
            using var reader = XmlReader.Create(new StringReader(xml));
            return (T)serializer.Deserialize(reader)!;
        }

        /// <summary>
        /// Serializes an object to its layout XML, with no declaration and no indentation. Empty
        /// optional values (nil) are left out, as the layout has no nil elements.
        /// </summary>
        internal static string ClasseParaXmlString<T>(T objeto)
        {
            var serializer = new XmlSerializer(typeof(T), Ns);
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, Ns);

            var doc = new XDocument();
            using (var writer = doc.CreateWriter())
            {
                serializer.Serialize(writer, objeto, namespaces);
            }

            doc.Descendants().Where(e => (bool?)e.Attribute(Xsi + "nil") == true).ToList().ForEach(e => e.Remove());
            doc.Descendants().Attributes().Where(a => a.IsNamespaceDeclaration && a.Value == Xsi.NamespaceName).ToList().ForEach(a => a.Remove());

            return doc.Root!.ToString(SaveOptions.DisableFormatting);
        }
    }

    public static class Compressao
    {
        /// <summary>Decompresses a GZip document (docZip) into its XML text.</summary>
        public static string Unzip(byte[] conteudo)
        {
            using var input = new GZipStream(new MemoryStream(conteudo), CompressionMode.Decompress);
            using var reader = new StreamReader(input, new UTF8Encoding(false));
            return reader.ReadToEnd().TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
        }

        internal static byte[] Zip(string texto)
        {
            var output = new MemoryStream();
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
            {
                var bytes = new UTF8Encoding(false).GetBytes(texto);
                gzip.Write(bytes, 0, bytes.Length);
            }
            return output.ToArray();
        }
    }
}
