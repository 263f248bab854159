/*
 * A company as a PessoaDTO plus feature flags, a default profit margin, a default stock, a
 * business group, images and a municipal registration.
 */
namespace Dominio.DTO
{
    public class EmpresaDTO : PessoaDTO
    {
        public bool GrupoSingle { get; set; }
        public bool HasCertificate { get; set; }
        public bool Inadimplente { get; set; }
        public bool MalaDireta { get; set; }
        public bool Mesa { get; set; }
        public bool Servico { get; set; }
        /// <summary>
        /// Single and GrupoSingle are independent bools; nothing here ties one to the other.
        /// </summary>
        public bool Single { get; set; }
        public decimal MargemLucroPadrao { get; set; }
        public GrupoEmpresarialDTO GrupoEmpresarial { get; set; }
        public string EmailResponsavel { get; set; }
        public string ImagemBanner { get; set; }
        public string ImagemBox { get; set; }
        public string InscricaoMunicipal { get; set; }
        public EstoqueDTO EstoquePadrao { get; set; }
    }
}
