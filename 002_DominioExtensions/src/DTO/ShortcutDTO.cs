/*
 * Carries one user shortcut as a page number; UserSettingsDTO holds a list of them.
 */
namespace Dominio.DTO
{
    public class ShortcutDTO : EntityDTO
    {
        public int Page { get; set; }
    }
}
