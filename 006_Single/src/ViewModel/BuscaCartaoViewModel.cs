/*
 * Search screen for CartaoDTO records built on the base search, with permissions from the
 * Cadastros Cartao submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Cartao)]
    public class BuscaCartaoViewModel : BuscaBaseViewModel<CartaoDTO>
    {
        public BuscaCartaoViewModel(ISessionService session) : base(session)
        {
        }
    }
}
