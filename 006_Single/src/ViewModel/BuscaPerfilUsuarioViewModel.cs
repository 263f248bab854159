/*
 * Search screen for PerfilUsuarioDTO records. Its listing, paging, export and commands all come
 * from BuscaBaseViewModel, with permissions from the Configuracoes PerfilUsuario submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Permissions follow the PerfilUsuario submodule of Configuracoes.
    /// </summary>
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Configuracoes, Dominio.Enumerations.SubModules.PerfilUsuario)]
    public class BuscaPerfilUsuarioViewModel : BuscaBaseViewModel<PerfilUsuarioDTO>
    {
        public BuscaPerfilUsuarioViewModel(ISessionService session) : base(session)
        {
        }
    }
}
