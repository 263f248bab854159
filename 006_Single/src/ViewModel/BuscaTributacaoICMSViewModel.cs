/*
 * Registers the search screen for TributacaoICMSDTO records under the Cadastros module and only
 * forwards the session to BuscaBaseViewModel.
 */
using Dominio.Attributes;
using Dominio.Enumerations;
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel;

[Module(Modules.Cadastros, SubModules.TributacaoICMS)]
public class BuscaTributacaoICMSViewModel : BuscaBaseViewModel<TributacaoICMSDTO>
{
    public BuscaTributacaoICMSViewModel(ISessionService session) : base(session)
    {

    }

}
