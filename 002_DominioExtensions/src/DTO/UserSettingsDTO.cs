/*
 * Per-user display settings: dark theme, a pinned flag and page shortcuts.
 */
namespace Dominio.DTO
{
    public class UserSettingsDTO : EntityDTO
    {
        public bool DarkTheme { get; set; }
        public bool Pinned { get; set; }
        public List<ShortcutDTO> Shortcuts { get; set; }
    }
}
