/*
 * Search screen for NaturezaOperacaoDTO records using the base search, scoped to the Cadastros
 * NaturezaOperacao submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.NaturezaOperacao)]
    public class BuscaNaturezaOperacaoViewModel : BuscaBaseViewModel<NaturezaOperacaoDTO>
    {
        public BuscaNaturezaOperacaoViewModel(ISessionService session) : base(session)
        {
        }
    }
}
