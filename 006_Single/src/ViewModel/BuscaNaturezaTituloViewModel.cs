/*
 * Search screen for NaturezaTituloDTO records using the base search, scoped to the Cadastros
 * NaturezaTitulo submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.NaturezaTitulo)]
    public class BuscaNaturezaTituloViewModel : BuscaBaseViewModel<NaturezaTituloDTO>
    {
        public BuscaNaturezaTituloViewModel(ISessionService session) : base(session)
        {
        }
    }
}
