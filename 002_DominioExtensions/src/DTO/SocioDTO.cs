/*
 * Adds nothing to PessoaDTO; partners get their own type name.
 */
namespace Dominio.DTO
{
    public class SocioDTO : PessoaDTO
    {

    }
}
