using Dominio.DTO;
using Dominio.Enumerations;

namespace Single.ModelView
{
    /// <summary>
    /// One action (insert, update, delete) of a submodule in the user profile tree.
    /// </summary>
    public class AcaoUsuario : EntityDTO
    {
        public UserActions UserAction { get; set; }
        public SubModuloAcaoUsuario? SubModulo { get; set; }
    }
}
