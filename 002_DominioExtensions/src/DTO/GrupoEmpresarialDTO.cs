/*
 * Carries a business group between layers, identified only by its name.
 */
namespace Dominio.DTO
{
    public class GrupoEmpresarialDTO : EntityDTO
    {
        public string Nome { get; set; }
    }
}
