/*
 * Adds no members, so an Administradora carries only what PessoaDTO holds.
 */
namespace Dominio.DTO
{
    public class AdministradoraDTO : PessoaDTO
    {

    }
}
