/*
 * Pairs an NFS-e with its XML text.
 */
namespace Dominio.DTO
{
    public class XmlNfseDTO : EntityDTO
    {
        public NfseDTO Nfse { get; set; }
        public string Xml { get; set; }
    }
}
