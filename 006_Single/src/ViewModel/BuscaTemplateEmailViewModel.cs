using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Permissions for this screen follow the BuscaTemplateEmail submodule.
    /// </summary>
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.BuscaTemplateEmail)]
    public class BuscaTemplateEmailViewModel : BuscaBaseViewModel<TemplateEmailDTO>
    {
        public BuscaTemplateEmailViewModel(ISessionService session) : base(session)
        {
        }
    }
}
