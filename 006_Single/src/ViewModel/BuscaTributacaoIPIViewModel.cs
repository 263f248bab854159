/*
 * Registers the search screen for TributacaoIPIDTO records under the Cadastros module and only
 * forwards the session to BuscaBaseViewModel.
 */
using Dominio.Attributes;
using Dominio.Enumerations;
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel;

[Module(Modules.Cadastros, SubModules.TributacaoIPI)]
public class BuscaTributacaoIPIViewModel : BuscaBaseViewModel<TributacaoIPIDTO>
{
    public BuscaTributacaoIPIViewModel(ISessionService session) : base(session)
    {

    }

}
