/*
 * Carries a new password string together with a token and user string.
 */
namespace Dominio.Info
{
    public class NewPasswordInfo
    {
        public string NewPassword { get; set; }
        public string Token { get; set; }
        public string User { get; set; }
    }
}
