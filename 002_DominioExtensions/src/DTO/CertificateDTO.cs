/*
 * Holds a certificate as a raw byte array; nothing here parses it.
 */
namespace Dominio.DTO
{
    public class CertificateDTO : EntityDTO
    {
        public byte[] Cert { get; set; }
    }
}
