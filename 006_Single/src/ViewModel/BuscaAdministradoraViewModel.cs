/*
 * Search screen for AdministradoraDTO records that takes all of its person search behavior from
 * BuscaPessoaViewModel, with command permissions scoped by its Module attribute.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Administradora)]
    public class BuscaAdministradoraViewModel : BuscaPessoaViewModel<AdministradoraDTO>
    {
        public BuscaAdministradoraViewModel(ISessionService session) : base(session)
        {
        }
    }
}
