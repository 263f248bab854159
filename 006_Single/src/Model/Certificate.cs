/*
 * Holds a company's certificate content and description, with an optional expiration date.
 */
namespace Single.Model
{
    public class Certificate
    {
        public Guid IdEmpresa { get; set; }
        public string Certificado { get; set; }
        public string Descricao { get; set; }
        public DateTime? CertificateExpiration { get; set; }
    }
}
