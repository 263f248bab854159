/*
 * Pairs a user action id with whether that action is allowed.
 */
namespace Dominio.DTO
{
    public class AcaoUsuarioDTO : EntityDTO
    {
        public bool Allowed { get; set; }
        public string IdUserAction { get; set; }
    }
}
