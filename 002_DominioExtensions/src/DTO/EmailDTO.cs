/*
 * Holds one email address as a string, with no format check.
 */
namespace Dominio.DTO
{
    public class EmailDTO : EntityDTO
    {
        public string Endereco { get; set; }
    }
}
