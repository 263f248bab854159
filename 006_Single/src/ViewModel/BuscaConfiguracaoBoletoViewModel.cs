using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Permissions for this screen follow the Boleto submodule of Configuracoes.
    /// </summary>
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Configuracoes, Dominio.Enumerations.SubModules.Boleto)]
    public class BuscaConfiguracaoBoletoViewModel : BuscaBaseViewModel<ConfiguracaoBoletoDTO>
    {
        public BuscaConfiguracaoBoletoViewModel(ISessionService session) : base(session)
        {
        }
    }
}
