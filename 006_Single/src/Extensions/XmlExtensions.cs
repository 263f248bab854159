/*
 * Reformats an XML string with indentation via XDocument, and returns the input unchanged when it
 * cannot be parsed.
 */
using System;
using System.Xml.Linq;

namespace Single.Extensions
{
    public static class XmlExtensions
    {
        public static string BeautifyXml(this string xml)
        {
            try
            {
                return XDocument.Parse(xml).ToString();
            }
            catch (Exception)
            {
                return xml;
            }

        }
    }
}
