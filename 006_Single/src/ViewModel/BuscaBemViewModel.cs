using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Permissions for this screen follow the Patrimonio submodule.
    /// </summary>
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Patrimonio)]
    public class BuscaBemViewModel : BuscaBaseViewModel<BemDTO>
    {
        public BuscaBemViewModel(ISessionService session) : base(session)
        {
        }
    }
}
