using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Permissions for this screen follow the Serie submodule.
    /// </summary>
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Serie)]
    public class BuscaSerieDocumentoFiscalViewModel : BuscaBaseViewModel<SerieDocumentoFiscalDTO>
    {
        public BuscaSerieDocumentoFiscalViewModel(ISessionService session) : base(session)
        {
        }
    }
}
