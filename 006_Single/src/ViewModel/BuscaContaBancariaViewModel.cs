/*
 * Search screen for ContaBancariaDTO records using the base search, scoped to the Cadastros
 * ContaBancaria submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.ContaBancaria)]
    public class BuscaContaBancariaViewModel : BuscaBaseViewModel<ContaBancariaDTO>
    {
        public BuscaContaBancariaViewModel(ISessionService session) : base(session)
        {
        }
    }
}
