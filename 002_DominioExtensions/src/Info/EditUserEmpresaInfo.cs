/*
 * Carries company, user-profile and user ids together with a role string.
 */
namespace Dominio.Info
{
    public class EditUserEmpresaInfo
    {
        public Guid? IdEmpresa { get; set; }
        public Guid? IdPerfilUsuario { get; set; }
        public Guid? IdUsuario { get; set; }
        public string Role { get; set; }
    }
}
