/*
 * A list of email address strings, which starts null.
 */
namespace Dominio.DTO
{
    public class PessoaEmailDTO : EntityDTO
    {
        public List<string> Emails { get; set; }
    }
}
