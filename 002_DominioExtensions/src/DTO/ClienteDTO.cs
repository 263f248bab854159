/*
 * A PessoaDTO plus a Grupo. It can be built empty or from an existing PessoaDTO through the base
 * constructor.
 */
namespace Dominio.DTO
{
    public class ClienteDTO : PessoaDTO
    {
        public string Grupo { get; set; }

        public ClienteDTO() { }

        public ClienteDTO(PessoaDTO pessoa) : base(pessoa) { }
    }
}
