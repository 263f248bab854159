/*
 * Search screen for RelatorioDTO records using the base search, scoped to the Cadastros Relatorios
 * submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Relatorios)]
    public class BuscaRelatorioViewModel : BuscaBaseViewModel<RelatorioDTO>
    {
        public BuscaRelatorioViewModel(ISessionService session) : base(session)
        {
        }
    }
}
