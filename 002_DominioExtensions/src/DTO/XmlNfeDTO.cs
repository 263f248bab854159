/*
 * Pairs an NF-e with its XML text.
 */
namespace Dominio.DTO
{
    public class XmlNfeDTO : EntityDTO
    {
        public NfeDTO Nfe { get; set; }
        public string Xml { get; set; }
    }
}
