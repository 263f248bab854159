/*
 * A corporate card entry tied to a person, with an optional expiry date and a cancel flag.
 */
namespace Dominio.DTO
{
    public class ItemCartaoCorporativoDTO : EntityDTO
    {
        public bool Cancelado { get; set; }
        public DateTime? Validade { get; set; }
        public PessoaDTO Pessoa { get; set; }
        public string Final { get; set; }
    }
}
