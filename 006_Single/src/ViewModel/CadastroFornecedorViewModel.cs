/*
 * Uses CadastroPessoaViewModel for FornecedorDTO records, adding nothing of its own.
 */
using Dominio.DTO;

namespace Single.ViewModel
{
    public class CadastroFornecedorViewModel : CadastroPessoaViewModel<FornecedorDTO>
    {
        public CadastroFornecedorViewModel(Services.ISessionService session) : base(session) { }
    }
}
