/*
 * Names a user id and a page number, with a Delete flag.
 */
namespace Dominio.Info
{
    public class ShortcutInfo
    {
        public bool Delete { get; set; }
        public Guid? IdUsuario { get; set; }
        public int Page { get; set; }
    }
}
