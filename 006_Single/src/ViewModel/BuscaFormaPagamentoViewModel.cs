/*
 * Search screen for FormaPagamentoDTO records using the base search, scoped to the Cadastros
 * FormaPagamento submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.FormaPagamento)]
    public class BuscaFormaPagamentoViewModel : BuscaBaseViewModel<FormaPagamentoDTO>
    {
        public BuscaFormaPagamentoViewModel(ISessionService session) : base(session)
        {
        }
    }
}
