/*
 * Registers the search screen for TipoLancamentoFinanceiroDTO records under the Cadastros module
 * and adds nothing beyond passing the session to BuscaBaseViewModel.
 */
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Services;

namespace Single.ViewModel;

[Module(Modules.Cadastros, SubModules.TipoLancamentoFinanceiro)]
public class BuscaTipoLancamentoFinanceiroViewModel : BuscaBaseViewModel<TipoLancamentoFinanceiroDTO>
{
    public BuscaTipoLancamentoFinanceiroViewModel(ISessionService session) : base(session)
    {

    }

}
