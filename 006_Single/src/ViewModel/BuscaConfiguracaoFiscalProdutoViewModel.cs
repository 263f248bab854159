using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Permissions for this screen follow the RelacionamentoCFOP submodule.
    /// </summary>
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.RelacionamentoCFOP)]
    public class BuscaConfiguracaoFiscalProdutoViewModel : BuscaBaseViewModel<ConfiguracaoFiscalProdutoDTO>
    {
        public BuscaConfiguracaoFiscalProdutoViewModel(ISessionService session) : base(session)
        {
        }
    }
}
