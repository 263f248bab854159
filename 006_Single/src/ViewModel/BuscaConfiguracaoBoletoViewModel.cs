using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Permissions for this screen follow the ConfiguracaoBoleto submodule.
    /// </summary>
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Emails, Dominio.Enumerations.SubModules.ConfiguracaoBoleto)]
    public class BuscaConfiguracaoBoletoViewModel : BuscaBaseViewModel<ConfiguracaoBoletoDTO>
    {
        public BuscaConfiguracaoBoletoViewModel(ISessionService session) : base(session)
        {
        }
    }
}
