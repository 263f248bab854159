/*
 * Carries an email address and a PerfilUsuario id.
 */
namespace Dominio.Info
{
    public class NewUserInfo
    {
        public Guid? IdPerfilUsuario { get; set; }
        public string Email { get; set; }
    }
}
