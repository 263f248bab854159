/*
 * Runs the point-of-sale flow for service sales on top of PdvAbstract, keeping one ServicoDTO that
 * every Reset replaces. The service nature picked when a sale opens decides whether the sale is
 * fiscal, whether payment is taken and whether a goods movement is built. FinalizarOperacao
 * builds, pays for and saves the service, and resets only after a successful save. The search
 * methods fill out stock-item results with active service products.
 */
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Interface;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Model;
using Single.Model.Enumerations;
using Single.Services;
using System.Collections.ObjectModel;
using static ApiClient.ApiHandler;

namespace Single.Pdv
{
    public class PdvServico : PdvAbstract
    {
        /// <summary>
        /// The service under construction; methods that need it return early when it is null.
        /// </summary>
        private ServicoDTO? _servico;

        public PdvServico(ISessionService session) : base(session)
        {

        }

        protected override void Reset(bool resetCliente = true)
        {
            // A fresh service replaces the old one before the base reset, which drops the previous
            // sale's nature, payment and movement.
            _servico = new ServicoDTO();
            base.Reset(resetCliente);
        }

        public override void AbrirVenda(PdvVenda tipoVenda)
        {
            base.AbrirVenda(tipoVenda);

            // Quotes use the quote nature and every other sale type uses the sale nature; a
            // missing configuration passes null.
            switch (tipoVenda)
            {
                case PdvVenda.Orcamento:
                    SetNaturezaOperacao(Session.ConfiguracaoPdv?.NaturezaServicoOrcamento);
                    break;

                default:
                    SetNaturezaOperacao(Session.ConfiguracaoPdv?.NaturezaServicoVenda);
                    break;
            }
        }

        public override bool IsVendaFiscal()
        {
            // False when there is no service, no nature, or a nature not marked fiscal.
            return _servico?.NaturezaServico?.Fiscal ?? false;
        }

        public override bool IsPDVFiscal()
        {
            // Looks at both configured natures rather than the open sale's, so it is true if
            // either one is fiscal.
            return (Session.ConfiguracaoPdv?.NaturezaServicoVenda?.Fiscal ?? false) ||
                   (Session.ConfiguracaoPdv?.NaturezaServicoOrcamento?.Fiscal ?? false);
        }

        public override void AddItem(ItemVenda? itemVenda, decimal quantidade, UnidadeMedida unidadeMedida)
        {
            if (itemVenda == null) return;

            base.AddItem(itemVenda, quantidade, unidadeMedida);

            // valida item de estoque
            if (itemVenda.Produto?.TipoProduto == TipoProduto.Mercadorias)
            {
                itemVenda.ItemMovimento = itemVenda.ToItemMovimento(_servico!.Movimento!.NaturezaOperacao!,
                    Session.Empresa!.CodigoRegimeTributario ?? CodigoRegimeTributario.SimplesNacional, _servico.Movimento.OperacaoInterestadual());
            }
        }

        public override void SetNaturezaOperacaoOposta()
        {
            // Toggles between the configured natures: any nature other than the sale nature
            // switches to sale, and the sale nature switches to quote.
            SetNaturezaOperacao(_servico?.NaturezaServico != Session.ConfiguracaoPdv?.NaturezaServicoVenda ?
                Session.ConfiguracaoPdv?.NaturezaServicoVenda : Session.ConfiguracaoPdv?.NaturezaServicoOrcamento);
        }

        public override void SetNaturezaOperacao(INatureza? naturezaOperacao)
        {
            if (this._servico == null) return;
            this._servico.NaturezaServico = (naturezaOperacao as NaturezaServicoDTO);
        }

        public override async Task<Result<bool>> FinalizarOperacao()
        {
            if (_servico == null) return false;

            // Items are converted before totals are calculated, so the totals cover the current
            // list.
            _servico.Itens = Itens?.ToItensServico();

            // Calcula totais
            _servico.CalcularTotais();

            // Configura dados do serviço
            _servico.DataServico = DateTime.Now;
            _servico.Cliente = Cliente;
            _servico.Funcionario = Funcionario;

            // Efetua pagamento se necessário
            if (_servico.NaturezaServico?.Pagamento == true)
            {
                var pagamento = DialogHelper.Pagamento((Itens ?? new ObservableCollection<ItemVenda>()).ToList(),
                    _servico.NaturezaServico.Orcamento, _servico.NaturezaServico.NaturezaTitulo);

                // A cancelled or empty payment stops here with false, leaving the service unsaved
                // and not reset.
                if (pagamento == null || pagamento.Pagamento == null) return false;

                PagamentoDTO pagto = pagamento.Pagamento;

                // Gerar títulos
                foreach (var item in pagto.Itens ?? [])
                {
                    // A title is generated for each payment item only when the nature defines a
                    // title nature.
                    if (_servico.NaturezaServico.NaturezaTitulo != null)
                    {
                        item.GerarTitulo(_servico.Cliente, Session.Empresa, _servico.NaturezaServico.NaturezaTitulo);
                    }
                }

                _servico.Pagamento = pagto;
            }

            // Registra no caixa e PDV
            _servico.Caixa = Session.Caixa;
            _servico.Pdv = Session.Pdv;

            // Emite documento fiscal se necessário
            if (_servico.NaturezaServico?.Mercadoria == true)
            {
                // Only items that carry a stock item enter the movement; with none, no movement is
                // built even for a goods nature.
                var itensEstoque = Itens?.Where(x => x.ItemEstoque != null).ToList() ?? new List<ItemVenda>();

                if (itensEstoque.Count > 0)
                {
                    _servico.Movimento = new()
                    {
                        Empresa = Session.Empresa,
                        DataEmissao = DateTime.Now,
                        DataMovimento = DateTime.Now,
                        NaturezaOperacao = _servico.NaturezaServico.NaturezaOperacao,
                        Emitente = Session.Empresa!.GetPessoaDTO<EmpresaDTO>(),
                        Destinatario = _servico.Cliente?.GetPessoaDTO<ClienteDTO>(),
                    };
                    _servico.Movimento.Itens ??= new();

                    foreach (var item in itensEstoque)
                    {
                        _servico.Movimento.Itens.Add(item.ToItemMovimento(_servico.Movimento.NaturezaOperacao!,
                            Session.Empresa!.CodigoRegimeTributario ?? CodigoRegimeTributario.SimplesNacional, _servico.Movimento.OperacaoInterestadual()));
                    }

                    // Fiscal operations get their configuration from the session's NF-e settings,
                    // take the PDV's series and request the next number. A numbering failure
                    // returns its error before anything is saved.
                    if (_servico.Movimento.NaturezaOperacao.OperacaoFiscal)
                    {
                        _servico.Movimento.MovimentoFiscal ??= new();
                        _servico.Movimento.MovimentoFiscal.ConfigurarFiscal(_servico.Movimento.NaturezaOperacao,
                            Session.ConfiguracaoNfe!, Session.Empresa, _servico.Movimento.Destinatario);

                        // Configura infos do documento fiscal
                        _servico.Movimento.MovimentoFiscal.Serie = Session.Pdv!.SerieDocumentoFiscal!.Serie;
                        var numero = await SerieDocumentoFiscalController()
                            .GerarMovimento(Session.Pdv.SerieDocumentoFiscal.Id);
                        if (!numero.IsSuccess) return Result<bool>.Fail(numero.Error);
                        _servico.Movimento.Numero = numero.Value;
                    }
                }
            }

            var result = await ServicoController().Save(_servico);

            // On a failed save the error is returned and no reset happens, so the current items
            // stay in place.
            if (!result.IsSuccess) return Result<bool>.Fail(result.Error);

            Reset();
            return true;
        }

        /// <summary>
        /// Takes at most 20 active stock items, then fills any shortfall with active service
        /// products from their first page; for example, 14 stock items leave room for 6 products. A
        /// failed product search is ignored.
        /// </summary>
        public override async Task<Result<List<ItemVenda>>> SearchItems(string textSearch)
        {
            var result = await ItemEstoqueController().Search(new Dominio.Info.SearchProdutoInfo()
            {
                Search = textSearch,
                Page = 1,
                Take = 20,
                Status = SearchEntityStatus.Ativo
            });

            if (!result.IsSuccess) return Result<List<ItemVenda>>.Fail(result.Error);

            List<ItemVenda> itens = result.Value.Items!.ToItemVenda();

            if (itens.Count < 20)
            {
                var produtos = await ProdutosController().Search(new Dominio.Info.SearchProdutoInfo()
                {
                    Search = textSearch,
                    Page = 1,
                    Take = (20 - itens.Count),
                    Servico = true,
                    Status = SearchEntityStatus.Ativo
                });

                if (produtos.IsSuccess)
                {
                    itens.AddRange(produtos.Value.Items!.ToItemVenda());
                }
            }

            return Result<List<ItemVenda>>.Success(itens);
        }

        public override async Task<Result<Dominio.Info.SearchedInfo<ItemVenda>>> SearchItems(Dominio.Info.ISearchInfo searchInfo)
        {
            // Stock items use the caller's paging. When that page has fewer than 20 items,
            // products fill it up to Take, starting from their first page.
            var result = await ItemEstoqueController().Search(searchInfo);

            if (!result.IsSuccess) return Result<Dominio.Info.SearchedInfo<ItemVenda>>.Fail(result.Error);

            var searched = new Dominio.Info.SearchedInfo<ItemVenda>
            {
                PageCount = result.Value.PageCount,
                TotalCount = result.Value.TotalCount,
                Items = result.Value.Items!.ToItemVenda()
            };
            if (searched.Items.Count < 20)
            {
                var produtos = await ProdutosController().Search(new Dominio.Info.SearchProdutoInfo()
                {
                    Search = searchInfo.Search,
                    Page = 1,
                    Take = (searchInfo.Take - searched.Items.Count),
                    Servico = true,
                    Status = SearchEntityStatus.Ativo
                });

                if (produtos.IsSuccess)
                {
                    searched.Items.AddRange(produtos.Value.Items!.ToItemVenda());

                    // Counts merge both sources, and pages round up with at least one. For
                    // example, totals of 30 and 15 with Take 20 give 45; 45 / 20 = 2 with
                    // remainder 5, so there are 3 pages.
                    searched.TotalCount += produtos.Value.TotalCount;
                    searched.PageCount = searched.TotalCount / searchInfo.Take;
                    if (searched.TotalCount % searchInfo.Take > 0 || searched.PageCount == 0)
                    {
                        searched.PageCount += 1;
                    }
                }
            }

            return Result<Dominio.Info.SearchedInfo<ItemVenda>>.Success(searched);
        }

        public override async Task<Result<List<ItemVenda>>> MaisVendidos()
        {
            var result = await ItemEstoqueController().MaisVendidos(16);

            if (!result.IsSuccess) return Result<List<ItemVenda>>.Fail(result.Error);

            List<ItemVenda> itens = result.Value.ToItemVenda();

            // When fewer than 20 stock items come back, up to 16 best-selling services are added;
            // a failed services call is ignored.
            if (itens.Count < 20)
            {
                var produtos = await ServicoController().MaisVendidos(16);

                if (produtos.IsSuccess)
                {
                    itens.AddRange(produtos.Value.ToItemVenda());
                }
            }

            // The merged list is ordered by code and cut to 16; for example, 16 stock items plus
            // 10 services keep the 16 lowest codes.
            return Result<List<ItemVenda>>.Success(itens.OrderBy(x => x.Codigo).Take(16).ToList());
        }
    }
}
