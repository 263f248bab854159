/*
 * Search screen for CarteiraBancariaDTO records. Its listing, paging, export and commands all come
 * from BuscaBaseViewModel, with permissions taken from its Module attribute.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Permissions follow the CarteiraBancaria submodule.
    /// </summary>
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.CarteiraBancaria)]
    public class BuscaCarteiraBancariaViewModel : BuscaBaseViewModel<CarteiraBancariaDTO>
    {
        public BuscaCarteiraBancariaViewModel(ISessionService session) : base(session)
        {
        }
    }
}
