/*
 * Registers the search screen for TipoPagamentoDTO records under the Cadastros module and only
 * forwards the session to BuscaBaseViewModel.
 */
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Services;

namespace Single.ViewModel;

[Module(Modules.Cadastros, SubModules.TipoPagamento)]
public class BuscaTipoPagamentoViewModel : BuscaBaseViewModel<TipoPagamentoDTO>
{
    public BuscaTipoPagamentoViewModel(ISessionService session) : base(session)
    {

    }

}
