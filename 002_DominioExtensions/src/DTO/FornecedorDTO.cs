/*
 * A supplier as a PessoaDTO, built either empty or from an existing PessoaDTO.
 */
namespace Dominio.DTO
{
    public class FornecedorDTO : PessoaDTO
    {
        public FornecedorDTO() { }

        public FornecedorDTO(PessoaDTO pessoa) : base(pessoa) { }
    }
}
