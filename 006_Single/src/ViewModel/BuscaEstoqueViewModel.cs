/*
 * Search screen for EstoqueDTO records using the base search, scoped to the Cadastros Estoque
 * submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Estoque)]
    public class BuscaEstoqueViewModel : BuscaBaseViewModel<EstoqueDTO>
    {
        public BuscaEstoqueViewModel(ISessionService session) : base(session)
        {
        }
    }
}
