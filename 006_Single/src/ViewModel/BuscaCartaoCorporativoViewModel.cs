/*
 * Corporate card search that adds an optional person filter. GetSearchInfo sends the chosen
 * Pessoa's Id with the text and page, and Clean clears that person along with the base filters.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Services;

namespace Single.ViewModel
{
    /// <summary>
    /// Permissions follow the CartaoCorporativo submodule of Financeiro.
    /// </summary>
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Financeiro, Dominio.Enumerations.SubModules.CartaoCorporativo)]
    public class BuscaCartaoCorporativoViewModel : BuscaBaseViewModel<CartaoCorporativoDTO>
    {
        private PessoaDTO pessoa;

        public BuscaCartaoCorporativoViewModel(ISessionService session) : base(session)
        {
            // Query for picking the person: active employees and clients only, 40 per page,
            // starting at page 1.
            SearchPessoaInfo = new SearchPessoaInfo { Status = SearchEntityStatus.Ativo, TiposPessoa = [TipoEntidade.Funcionario, TipoEntidade.Cliente], Take = 40, Page = 1 };
        }

        protected override void Clean()
        {
            base.Clean();
            Pessoa = null;
        }

        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchCartaoCorporativoInfo
            {
                Search = SearchText,
                IdPessoa = Pessoa?.Id,
                Status = SearchEntityStatus.Todos,
                Page = CurrentPage,
                Take = 30
            };
        }

        public PessoaDTO Pessoa
        {
            get => pessoa;
            set
            {
                pessoa = value;
                RaisePropertyChanged("Pessoa");
            }
        }

        public SearchPessoaInfo SearchPessoaInfo { get; set; }
    }
}
