/*
 * Carries a login and a password, both as plain strings.
 */
namespace Dominio.DTO
{
    public class AuthenticationDTO : EntityDTO
    {
        public string Login { get; set; }
        public string Password { get; set; }
    }
}
