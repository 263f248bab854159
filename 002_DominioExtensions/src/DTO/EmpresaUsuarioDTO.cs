/*
 * Pairs an EmpresaDTO with the PerfilUsuarioDTO that applies there.
 */
namespace Dominio.DTO
{
    public class EmpresaUsuarioDTO : EntityDTO
    {
        public EmpresaDTO Empresa { get; set; }
        public PerfilUsuarioDTO PerfilUsuario { get; set; }
    }
}
