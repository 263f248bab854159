/*
 * Search screen for NaturezaServicoDTO records using the base search, scoped to the Cadastros
 * NaturezaServico submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.NaturezaServico)]
    public class BuscaNaturezaServicoViewModel : BuscaBaseViewModel<NaturezaServicoDTO>
    {
        public BuscaNaturezaServicoViewModel(ISessionService session) : base(session)
        {
        }
    }
}
