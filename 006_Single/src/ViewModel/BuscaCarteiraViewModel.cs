/*
 * Search screen for CarteiraDTO records, built entirely on BuscaBaseViewModel and scoped to the
 * Cadastros Carteira submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Carteira)]
    public class BuscaCarteiraViewModel : BuscaBaseViewModel<CarteiraDTO>
    {
        public BuscaCarteiraViewModel(ISessionService session) : base(session)
        {
        }
    }
}
