using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Permissions for this screen follow the Email submodule of Configuracoes.
    /// </summary>
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Configuracoes, Dominio.Enumerations.SubModules.Email)]
    public class BuscaConfiguracaoEmailViewModel : BuscaBaseViewModel<ConfiguracaoEmailDTO>
    {
        public BuscaConfiguracaoEmailViewModel(ISessionService session) : base(session)
        {
        }
    }
}
