/*
 * Has no members of its own; it holds only the inherited EntityDTO fields.
 */
namespace Dominio.DTO
{
    public class CaixaGrupoProdutoDTO : EntityDTO
    {

    }
}
