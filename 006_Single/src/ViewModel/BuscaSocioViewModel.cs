/*
 * Partner search built on BuscaPessoaViewModel, with state and city filters and Socio permissions.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Socio)]
    public class BuscaSocioViewModel : BuscaPessoaViewModel<SocioDTO>
    {
        public BuscaSocioViewModel(ISessionService session) : base(session)
        {
        }
    }
}
