/*
 * Adds nothing to EntityDTO, so a BancoDTO holds only identity, code and status.
 */
namespace Dominio.DTO
{
    public class BancoDTO : EntityDTO
    {

    }
}
