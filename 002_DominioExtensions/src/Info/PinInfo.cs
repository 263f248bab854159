/*
 * Carries a Pin flag for a given user id.
 */
namespace Dominio.Info
{
    public class PinInfo
    {
        public bool Pin { get; set; }
        public Guid? IdUsuario { get; set; }
    }
}
