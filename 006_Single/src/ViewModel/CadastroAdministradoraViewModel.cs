/*
 * Edit screen for AdministradoraDTO records whose behaviour comes entirely from
 * CadastroPessoaViewModel.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel;

public class CadastroAdministradoraViewModel : CadastroPessoaViewModel<AdministradoraDTO>
{
    public CadastroAdministradoraViewModel(ISessionService session) : base(session)
    {

    }


}
