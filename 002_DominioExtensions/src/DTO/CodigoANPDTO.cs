/*
 * Declares no members; it holds only the inherited EntityDTO fields, such as Codigo.
 */
namespace Dominio.DTO
{
    public class CodigoANPDTO : EntityDTO
    {

    }
}
