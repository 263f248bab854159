/*
 * Declares no members of its own beyond those inherited from EntityDTO.
 */
namespace Dominio.DTO
{
    public class CaixaFuncionarioDTO : EntityDTO
    {

    }
}
