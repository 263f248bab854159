/*
 * Carries a DarkTheme flag for a given user id.
 */
namespace Dominio.Info
{
    public class ThemeInfo
    {
        public bool DarkTheme { get; set; }
        public Guid? IdUsuario { get; set; }
    }
}
