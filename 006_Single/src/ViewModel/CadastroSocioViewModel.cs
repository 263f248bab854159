/*
 * View model for SocioDTO that reuses CadastroPessoaViewModel unchanged, passing the session
 * service through.
 */
using Dominio.DTO;
using Single.Services;
using System;

namespace Single.ViewModel
{
    public class CadastroSocioViewModel : CadastroPessoaViewModel<SocioDTO>
    {
        public CadastroSocioViewModel(ISessionService session) : base(session) { }
    }
}
