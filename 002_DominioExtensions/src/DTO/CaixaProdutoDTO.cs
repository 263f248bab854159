/*
 * Empty body: everything it carries comes from the EntityDTO base class.
 */
namespace Dominio.DTO
{
    public class CaixaProdutoDTO : EntityDTO
    {

    }
}
