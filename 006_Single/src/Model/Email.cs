/*
 * Email address tied to a person; the attributes mark the address format and a required person for
 * validation, and IsSelected starts false.
 */
using Dominio.Attribute;
using Dominio.DTO;

namespace Single.Model
{
    public class Email
    {
        [Campo("Email")]
        [Email("Email inválido")]
        public string? Endereco { get; set; }

        [Campo("Pessoa")]
        [Obrigatorio("Informe a pessoa.")]
        public PessoaEmailDTO? Pessoa { get; set; }

        public bool IsSelected { get; set; } = false;
    }
}
