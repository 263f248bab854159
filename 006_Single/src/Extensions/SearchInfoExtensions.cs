using Dominio.Enumerations;
using Dominio.Info;
using Single.Controls;

namespace Single.Extensions
{
    public static class SearchInfoExtensions
    {
        /// <summary>
        /// The empty filter that a report of the given entity is searched with; entities with no
        /// filter of their own get the plain SearchInfo.
        /// </summary>
        public static ISearchInfo GetSearchInfo(EntidadeRelatorio? entidade)
        {
            // A null entidade matches none of the named values and falls to the discard arm. The
            // caller then gets a plain SearchInfo rather than null.
            ISearchInfo searchInfo = entidade switch
            {
                EntidadeRelatorio.Cliente => new SearchClienteInfo(),
                EntidadeRelatorio.Fornecedor => new SearchFornecedorInfo(),
                EntidadeRelatorio.Funcionario or EntidadeRelatorio.Folha => new SearchFuncionarioInfo(),
                EntidadeRelatorio.Socio => new SearchSocioInfo(),
                EntidadeRelatorio.DestinatariosEmails => new SearchPessoaInfo(),
                EntidadeRelatorio.Produto => new SearchProdutoInfo(),
                EntidadeRelatorio.Estoque => new SearchItemEstoqueInfo(),
                EntidadeRelatorio.Movimento or EntidadeRelatorio.ApenasMovimento or EntidadeRelatorio.MovimentoFiscal
                    or EntidadeRelatorio.Orcamento or EntidadeRelatorio.PedidoCompra or EntidadeRelatorio.LivroRegistroEntradaSaida => new SearchMovimentoInfo(),
                EntidadeRelatorio.NFe or EntidadeRelatorio.Nfce or EntidadeRelatorio.DANFE => new SearchNfeInfo(),
                EntidadeRelatorio.Servico or EntidadeRelatorio.ApenasServico or EntidadeRelatorio.ORDEM_SERVICO
                    or EntidadeRelatorio.NotaPrestacaoServico => new SearchServicoInfo(),
                EntidadeRelatorio.NFSeInterno or EntidadeRelatorio.NFSeLIst or EntidadeRelatorio.NFSeModelo01 => new SearchNfseInfo(),
                EntidadeRelatorio.Titulo or EntidadeRelatorio.ItemTitulo => new SearchTituloInfo(),
                EntidadeRelatorio.Fatura => new SearchFaturaInfo(),
                EntidadeRelatorio.Transferencia => new SearchTransferenciaInfo(),
                EntidadeRelatorio.LancamentoFinanceiro => new SearchLancamentoFinanceiroInfo(),
                EntidadeRelatorio.ManifestacaoDestinatario => new SearchManifestacaoDestinatarioInfo(),
                _ => new SearchInfo()
            };

            // These two values are set after the switch so that every arm, the default included,
            // starts on the first page with entities of any status.
            searchInfo.Page = 1;
            searchInfo.Status = SearchEntityStatus.Todos;
            return searchInfo;
        }

        /// <summary>
        /// The filter form that edits the given search info, already filled from it. Both callers'
        /// forms get the same control; the flag only mirrors the call of the reports page.
        /// </summary>
        public static SearchInfoControl GetSearchControl(this ISearchInfo searchInfo, bool dialog = true)
        {
            // The filter's runtime type picks the form, and types with no arm fall to
            // SearchEntity. For example, the SearchNfeInfo built for NFe, Nfce or DANFE and the
            // plain SearchInfo both get SearchEntity.
            SearchInfoControl control = searchInfo switch
            {
                SearchClienteInfo or SearchFornecedorInfo or SearchFuncionarioInfo or SearchSocioInfo or SearchPessoaInfo => new SearchPessoa(),
                SearchProdutoInfo => new SearchProduto(),
                SearchItemEstoqueInfo => new SearchEstoque(),
                SearchMovimentoInfo => new SearchMovimento(),
                SearchServicoInfo or SearchNfseInfo => new SearchServico(),
                SearchTituloInfo => new SearchTitulo(),
                SearchBaixaTituloInfo => new SearchBaixaTitulo(),
                SearchTransferenciaInfo => new SearchTransferencia(),
                SearchLancamentoFinanceiroInfo => new SearchLancamentoFinanceiro(),
                SearchManifestacaoDestinatarioInfo => new SearchManifestacaoDestinatario(),
                SearchFaturaInfo => new SearchFatura(),
                _ => new SearchEntity()
            };

            // The form is loaded from the same filter instance it was chosen by.
            control.SetSearchInfo(searchInfo);
            return control;
        }
    }
}
