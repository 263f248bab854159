/*
 * An employee as a PessoaDTO with Salario, CTPS, PIS, Cargo, Departamento and a list of
 * ContratacaoDTO records.
 */
namespace Dominio.DTO
{
    public class FuncionarioDTO : PessoaDTO
    {
        public decimal Salario { get; set; }
        public List<ContratacaoDTO> Contratacoes { get; set; }
        public string CTPS { get; set; }
        public string Cargo { get; set; }
        public string Departamento { get; set; }
        public string PIS { get; set; }
    }
}
