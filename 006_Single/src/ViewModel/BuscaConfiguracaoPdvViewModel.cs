/*
 * Search screen for PDV configurations whose one change to the base query is the company's Servico
 * flag.
 */
using ApiClient;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Listed under the Configuracoes module (Pdv submodule) for permissions.
    /// </summary>
    [Module(Modules.Configuracoes, SubModules.Pdv)]
    public class BuscaConfiguracaoPdvViewModel : BuscaBaseViewModel<ConfiguracaoPdvDTO>
    {
        public BuscaConfiguracaoPdvViewModel(ISessionService session) : base(session)
        {
        }

        /// <summary>
        /// Servico comes from the session's company and is false when no company is set. Results
        /// are ordered by name, 30 per page.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchConfiguracaoPdvInfo
            {
                Servico = Session.Empresa?.Servico ?? false,
                Search = SearchText,
                Status = Status,
                Page = CurrentPage,
                Take = 30,
                OrderBy = OrderBy.Nome
            };
        }
    }
}
