/*
 * Supplier search built on BuscaPessoaViewModel, which supplies state and city filtering, with
 * permissions from the Fornecedor submodule.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Fornecedor)]
    public class BuscaFornecedorViewModel : BuscaPessoaViewModel<FornecedorDTO>
    {
        public BuscaFornecedorViewModel(ISessionService session) : base(session)
        {
        }
    }
}
