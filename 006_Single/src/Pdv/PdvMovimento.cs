/*
 * Builds a MovimentoDTO from the sale lines, customer and operator held by the PDV base class,
 * then finalizes it by validating, collecting payment, numbering fiscal documents, saving and
 * printing. The _movimento field is shared by every method. It stays null until Reset runs, and
 * the natureza setters do nothing while it is null. AbrirVenda with a VendaDTO reloads a saved
 * movement from the API and rebuilds the sale lines from its items. FinalizarOperacao copies the
 * sale state into the movement, then runs Validate, the payment dialog, fiscal setup, the save
 * through MovimentoHelper and Imprimir, in that order.
 */
using ApiClient;
using ApiClient.Controllers;
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Interface;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Model;
using Single.Model.Enumerations;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.Pdv;

/// <summary>
/// PDV mode whose document is a stock/fiscal movement, with the nature of operation deciding
/// whether it is a sale, a quote or a fiscal document.
/// </summary>
public class PdvMovimento : PdvAbstract
{

    #region Atributos

    /// <summary>
    /// Movement under construction; replaced by a fresh instance on Reset and by the saved instance
    /// after a successful save.
    /// </summary>
    private MovimentoDTO? _movimento;

    #endregion

    #region Construtores

    public PdvMovimento(ISessionService session) : base(session)
    {

    }

    #endregion

    #region Métodos Privados

    protected override void Reset(bool resetCliente = true)
    {
        // Starts a blank movement stamped with the session company before the base class resets
        // its own state, passing on whether the customer is cleared.
        _movimento = new MovimentoDTO()
        {
            Empresa = Session.Empresa
        };

        base.Reset(resetCliente);
    }

    #endregion

    #region Métodos Públicos

    public override void AbrirVenda(PdvVenda tipoVenda)
    {
        base.AbrirVenda(tipoVenda);

        // PdvVenda.Venda selects the configured sale nature and any other type selects the quote
        // nature; a missing PDV configuration yields a null nature.
        SetNaturezaOperacao(tipoVenda == PdvVenda.Venda ? Session.ConfiguracaoPdv?.NaturezaVenda : Session.ConfiguracaoPdv?.NaturezaOrcamento);
    }

    /// <summary>
    /// Fails with code 998 when no sale is given; otherwise fetches the stored movement by venda.Id
    /// and opens a new sale only once that fetch succeeds, so a failed fetch leaves the current
    /// sale untouched.
    /// </summary>
    public override async Task<Result<bool>> AbrirVenda(VendaDTO? venda)
    {
        if (venda == null)
        {
            return Result<bool>.Fail(998, "Orçamento não definido");
        }

        var resultMovimento = await ApiHandler.MovimentoController().Get(venda.Id);
        if (resultMovimento.IsFail)
        {
            return resultMovimento.Error;
        }

        AbrirVenda(PdvVenda.Venda);

        var movimento = resultMovimento.Value!;
        List<ItemEstoqueDTO>? estoque = null;

        // Stock is looked up only when the nature explicitly says it does not move stock; a null
        // nature or null flag skips it. Items without a product are left out of the lookup, and
        // null items give an empty id list.
        if (movimento.NaturezaOperacao?.MovimentaEstoque == false)
        {
            estoque = (await ApiHandler.ItemEstoqueController().GetByProdutos(movimento.Itens?.Where(x => x.Produto != null).Select(x => x.Produto!.Id).ToList() ?? [])).Value;
        }

        _movimento?.Referenciar(resultMovimento.Value, estoque, true);

        _movimento?.Itens?.ForEach(x =>
        {
            // NItem is read before Add, so lines are numbered 1, 2, 3…; with two lines already
            // present the next gets 3. Quantity comes from the converted quantity, not the raw
            // one.
            Itens?.Add(new ItemVenda()
            {
                ValorUnitario = x.ValorUnitario,
                Quantidade = x.QuantidadeConvertida,
                UnidadeMedida = x.UnidadeMedida,
                NItem = Itens.Count + 1,
                ItemMovimento = x,
                Acrescimo = x.ValorAcrescimo,
                Desconto = x.ValorDesconto,
                Produto = x.Produto,
            });
        });

        // Runs after all lines are added so the collection is filled from the complete list.
        Itens?.FillItems();

        return true;
    }

    public override INatureza? GetNatureza() => _movimento?.NaturezaOperacao;

    /// <summary>
    /// Toggles between the sale nature and the NF-e/NFC-e nature: when the current nature equals
    /// the sale nature it moves to NfeNfce, and in every other case it goes back to the sale
    /// nature.
    /// </summary>
    public override void SwapNfeNfce()
    {
        if (_movimento == null)
        {
            return;
        }

        if (_movimento?.NaturezaOperacao == Session.ConfiguracaoPdv?.NaturezaVenda)
        {
            SetNaturezaOperacao(Session.ConfiguracaoPdv?.NaturezaNfeNfce);
            return;
        }

        SetNaturezaOperacao(Session.ConfiguracaoPdv?.NaturezaVenda);
    }

    public override bool IsPDVFiscal()
    {
        // The PDV counts as fiscal when either the configured sale nature or the quote nature is
        // fiscal.
        return Session.ConfiguracaoPdv?.NaturezaVenda?.OperacaoFiscal == true || Session.ConfiguracaoPdv?.NaturezaOrcamento?.OperacaoFiscal == true;
    }

    public override bool IsVendaFiscal() => _movimento?.NaturezaOperacao?.OperacaoFiscal == true;

    public override void AddItem(ItemVenda itemVenda, decimal quantidade, UnidadeMedida unidadeMedida)
    {
        if (itemVenda == null)
        {
            return;
        }

        base.AddItem(itemVenda, quantidade, unidadeMedida);

        // Builds the line's movement item from the current nature and the interstate flag; a
        // session without a company falls back to Simples Nacional. _movimento is dereferenced
        // with !, so it must exist.
        itemVenda.ItemMovimento = itemVenda.ToItemMovimento(_movimento?.NaturezaOperacao, Session.Empresa?.CodigoRegimeTributario ?? CodigoRegimeTributario.SimplesNacional, _movimento!.OperacaoInterestadual());
    }

    public async override void OpenProduto(ItemVenda itemVenda)
    {
        // Opens the item editor. The sale line is changed only when the dialog returns an item,
        // and then the movement totals are recalculated. As async void, callers cannot await its
        // completion.
        var itemMovimento = await DialogPdvHelper.ItemMovimento(Session, _movimento?.NaturezaOperacao, itemVenda.ItemMovimento, false, _movimento!.OperacaoInterestadual());
        if (itemMovimento != null)
        {
            itemVenda.Produto = itemMovimento.Produto;
            itemVenda.ItemMovimento = itemMovimento;
            itemVenda.Quantidade = itemMovimento.Quantidade;
            itemVenda.Desconto = itemVenda.ItemMovimento.ValorDesconto;
            itemVenda.Acrescimo = itemVenda.ItemMovimento.AcrescimoTotal;

            _movimento?.CalcularTotais();
        }
    }

    public override void SetNaturezaOperacaoOposta()
    {
        if (_movimento == null)
        {
            return;
        }

        // Flips between the sale and quote natures; any nature other than the sale nature switches
        // to the sale nature.
        SetNaturezaOperacao(_movimento.NaturezaOperacao == Session.ConfiguracaoPdv?.NaturezaVenda ? Session.ConfiguracaoPdv?.NaturezaOrcamento : Session.ConfiguracaoPdv?.NaturezaVenda);
    }

    public override void SetNaturezaOperacao(INatureza? naturezaOperacao)
    {
        if (_movimento == null)
        {
            return;
        }

        _movimento.Empresa = Session.Empresa;
        // The as cast turns a nature that is not a NaturezaOperacaoDTO into null, and the movement
        // direction then defaults to Saida.
        _movimento.NaturezaOperacao = naturezaOperacao as NaturezaOperacaoDTO;
        _movimento.NaturezaMovimento = _movimento.NaturezaOperacao?.NaturezaMovimento ?? Dominio.Enumerations.NaturezaMovimento.Saida;
    }

    public override async Task<Result<List<ItemVenda>>> SearchItems(string textSearch)
    {
        // Text search always returns the first page of up to 20 active stock items.
        var resultEstoque = await ApiHandler.ItemEstoqueController().Search(new SearchProdutoInfo()
        {
            Search = textSearch,
            Page = 1,
            Take = 20,
            Status = SearchEntityStatus.Ativo
        });

        if (resultEstoque.IsFail)
        {
            return Result<List<ItemVenda>>.Fail(resultEstoque.Error);
        }

        return Result<List<ItemVenda>>.Success(resultEstoque.Value.Items.ToItemVenda());
    }

    public override async Task<Result<SearchedInfo<ItemVenda>>> SearchItems(ISearchInfo searchInfo)
    {
        var resultEstoque = await ApiHandler.ItemEstoqueController().Search(searchInfo);

        if (resultEstoque.IsFail)
        {
            return Result<SearchedInfo<ItemVenda>>.Fail(resultEstoque.Error);
        }

        return Result<SearchedInfo<ItemVenda>>.Success(new SearchedInfo<ItemVenda>
        {
            PageCount = resultEstoque.Value.PageCount,
            TotalCount = resultEstoque.Value.TotalCount,
            Items = resultEstoque.Value.Items.ToItemVenda(),
        });
    }

    public override async Task<Result<List<ItemVenda>>> MaisVendidos()
    {
        // Fetches the 16 best-selling items as sale lines.
        var resultEstoque = await ApiHandler.ItemEstoqueController().MaisVendidos(16);
        if (resultEstoque.IsFail)
        {
            return Result<List<ItemVenda>>.Fail(resultEstoque.Error);
        }

        return Result<List<ItemVenda>>.Success(resultEstoque.Value!.ToItemVenda());
    }

    public override async Task<Result<bool>> FinalizarOperacao()
    {
        // Copies customer, lines, issuer, cash register, PDV, dates and operator into the movement
        // before Validate, which checks these fields. Lines with no movement item are dropped.
        _movimento!.Destinatario = Cliente?.GetPessoaDTO();
        _movimento!.Itens = Itens?.Where(x => x.ItemMovimento != null).Select(x => x.ItemMovimento!).ToList() ?? [];
        _movimento!.Emitente = Session.Empresa?.GetPessoaDTO();
        _movimento!.Caixa = Session.Caixa;
        _movimento.Pdv = Session.Pdv;
        _movimento.DataEmissao = DateTime.Now;
        _movimento.DataMovimento = DateTime.Now;
        _movimento.Funcionario = Funcionario;

        var validate = Validate();
        if (validate.IsFail)
        {
            return validate;
        }

        if (_movimento.NaturezaOperacao?.OperacaoFiscal == true)
        {
            // Fiscal movements also need every sale line to pass the fiscal item checks.
            var validateItens = Itens.ValidateItensVendaFiscal();
            if (validateItens.IsFail)
            {
                return validateItens;
            }
        }

        // Totals are computed before the payment dialog so it sees the current amounts; the
        // previous payment items are passed in to pre-fill it.
        _movimento.CalcularTotais();

        if (_movimento.NaturezaOperacao?.Pagamento == true)
        {
            var result = DialogHelper.Pagamento((Itens ?? new ObservableCollection<ItemVenda>()).ToList(), _movimento.NaturezaOperacao.Orcamento, _movimento.NaturezaOperacao.NaturezaTitulo, _movimento.Pagamento?.Itens);
            // A cancelled dialog or one without payment aborts with false, keeping the movement
            // for another attempt.
            if (result == null || result.Pagamento == null)
            {
                return false;
            }

            _movimento.Pagamento = result.Pagamento;

            // Payment and titles are stored before result.Result is checked, so a payment dialog
            // that reports failure still leaves them on the movement. A title is generated only
            // when a title nature, a destinatario and a company are all present.
            foreach (var item in result.Pagamento.Itens ?? [])
            {
                if (_movimento.NaturezaOperacao.NaturezaTitulo != null && _movimento.Destinatario != null && Session.Empresa != null)
                {
                    item.GerarTitulo(_movimento.Destinatario, Session.Empresa, _movimento.NaturezaOperacao.NaturezaTitulo);
                }
            }

            if (!result.Result)
            {
                return false;
            }
        }

        if (_movimento.NaturezaOperacao?.OperacaoFiscal == true)
        {
            // Fiscal data is configured before totals are recalculated, so fiscal values enter the
            // totals. The series comes from the PDV, which Validate has already checked.
            _movimento.MovimentoFiscal ??= new();
            _movimento.MovimentoFiscal.ConfigurarFiscal(_movimento.NaturezaOperacao, Session.ConfiguracaoNfe, Session.Empresa, _movimento.Destinatario);
            _movimento.CalcularTotais();
            _movimento.MovimentoFiscal.Serie = Session.Pdv!.SerieDocumentoFiscal!.Serie;
            _movimento.MovimentoFiscal.SerieId = Session.Pdv!.SerieDocumentoFiscal!.Id;

            var resultSerie = await ApiHandler.SerieDocumentoFiscalController().Get(Session.Pdv!.SerieDocumentoFiscal!.Id);
            if (resultSerie.IsFail)
            {
                return Result<bool>.Fail(new Error(110, "Não foi possível gerar o número do movimento", null));
            }

            // The document number is the series' last number plus one, read fresh from the API;
            // for example, a last number of 41 gives "42". A failed read returns error 110 before
            // saving.
            _movimento.Numero = (resultSerie.Value.UltimoNumero + 1).ToString();
        }

        var resultMovimentoHelper = await new MovimentoHelper(Session).Save(_movimento, true);
        if (resultMovimentoHelper.IsFail)
        {
            return resultMovimentoHelper.Error;
        }

        // A fiscal save whose cStat is not 100 resets the sale and reports success without
        // printing.
        if ((_movimento!.NaturezaOperacao?.OperacaoFiscal ?? false) && resultMovimentoHelper.Value.cStat != 100)
        {
            Reset();

            return true;
        }

        // Continues with the saved movement returned by the helper, so printing uses the stored
        // data.
        _movimento = resultMovimentoHelper.Value.Movimento;

        // These early returns skip the Reset at the end of the method.
        if (Session.ConfiguracaoPdv?.NaoImprimirCupom == true)
        {
            return true;
        }

        if (Session.ConfiguracaoPdv?.PerguntarImprimirCupom == true && !DialogHelper.YesOrNo("Deseja imprimir o cupom?"))
        {
            return true;
        }

        // Prints two copies when the two-copy setting is on, otherwise one.
        var imprimir = await Imprimir(_movimento!, Session.ConfiguracaoPdv?.ImprimirDuasViasCupom == true ? 2 : 1, false);
        if (imprimir.IsFail)
        {
            return imprimir.Error;
        }

        Reset();

        return true;
    }

    public override async Task<Result<bool>> Imprimir(IEntity entity, int copies, bool ignoreDefaultPrinter)
    {
        // Any entity other than a MovimentoDTO fails with code 0 and an empty message.
        if (entity is not MovimentoDTO movimento)
        {
            return Result<bool>.Fail(0, string.Empty);
        }

        // A fiscal movement that has fiscal data is printed as a DANFE. An NFC-e goes straight to
        // the configured printer unless ignoreDefaultPrinter is set; in every other case the
        // report dialog is shown.
        if (movimento.NaturezaOperacao?.OperacaoFiscal == true && movimento.MovimentoFiscal != null)
        {
            var relatorioInfo = new RelatorioInfo()
            {
                Entidade = EntidadeRelatorio.DANFE,
                Padrao = true,
                Tipo = TipoRelatorio.Entidade,
                Entity = movimento,
                FormatoRelatorio = FormatoRelatorio.Pdf
            };

            var resultValue = await ApiHandler.ReportController().Print(relatorioInfo, true);
            if (resultValue.IsSuccess)
            {
                if (ignoreDefaultPrinter == false && movimento.MovimentoFiscal!.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
                {

                    if (string.IsNullOrWhiteSpace(Session.Settings?.Printer) == false)
                    {
                        return PrinterHelper.PrintPdf(resultValue.Value!, Session.Settings.Printer, copies);
                    }
                }

                DialogHelper.Relatorio(relatorioInfo);
                return true;
            }

            return resultValue.Error;
        }
        else
        {
            // Non-fiscal movements use the quote report when the nature is a quote and the
            // movement report otherwise. The "Cupom" layout is requested only when a printer is
            // configured.
            var relatorioInfo = new RelatorioInfo()
            {
                Entidade = movimento.NaturezaOperacao?.Orcamento ?? false ? EntidadeRelatorio.Orcamento : EntidadeRelatorio.Movimento,
                Relatorio = string.IsNullOrWhiteSpace(Session.Settings?.Printer) == false ? "Cupom" : null,
                Padrao = true,
                Tipo = TipoRelatorio.Entidade,
                Entity = movimento,
                FormatoRelatorio = FormatoRelatorio.Pdf
            };

            // With no printer configured, the report dialog opens without calling the print API.
            if (relatorioInfo.Relatorio == null)
            {
                DialogHelper.Relatorio(relatorioInfo);
                return true;
            }

            var resultValue = await ApiHandler.ReportController().Print(relatorioInfo, true);

            if (resultValue.IsSuccess)
            {
                if (ignoreDefaultPrinter == false)
                {

                    if (string.IsNullOrWhiteSpace(Session.Settings?.Printer) == false)
                    {
                        return PrinterHelper.PrintPdf(resultValue.Value!, Session.Settings?.Printer, copies);
                    }
                }

                DialogHelper.Relatorio(relatorioInfo);
                return true;
            }

            return resultValue.Error;
        }
    }

    #endregion

    #region Métodos Auxiliares

    /// <summary>
    /// Checks the movement, items, nature and destinatario in that order and returns the first
    /// failure. Codes run from 111 to 116, and 111 is used again for the unidentified-buyer limit.
    /// </summary>
    private Result<bool> Validate()
    {
        if (_movimento == null)
        {
            return Result<bool>.Fail(new Error(111, "O Movimento não foi definido, verifique e preencha corretamente", null));
        }

        if (_movimento.Itens == null || _movimento.Itens.Count == 0)
        {
            return Result<bool>.Fail(new Error(112, "Nenhum item foi adicionado, verifique e preencha corretamente", null));
        }

        if (_movimento.NaturezaOperacao == null)
        {
            return Result<bool>.Fail(new Error(113, "Natureza da operação não foi definida, verifique e preencha corretamente", null));
        }

        if (_movimento.Destinatario == null)
        {
            return Result<bool>.Fail(new Error(114, "Destinatário do movimento não foi informado, verifique e preencha corretamente", null));
        }

        if (_movimento.NaturezaOperacao.OperacaoFiscal)
        {
            if (Session.ConfiguracaoNfe == null)
            {
                return Result<bool>.Fail(new Error(115, "Configuração da NF-e não foi definida, verifique e tente novamente", null));
            }

            if (Session.Pdv?.SerieDocumentoFiscal == null)
            {
                return Result<bool>.Fail(new Error(116, "Série do documento fiscal não definida, verifique e preeencha corretamente", null));
            }

            // A missing maximum counts as 0, which disables the limit. When Itens is null the
            // total is null and the comparison is false. Example: maximum 200, total 250, default
            // customer opens the search.
            var valorMaximo = Session.ConfiguracaoNfe?.ValorMaximoNaoIdentificado ?? 0;
            var totalItens = Itens?.Sum(x => x.ValorTotal);

            // Above the configured maximum for an unidentified buyer, a sale to the default
            // customer opens a customer search; the sale is rejected if the search returns
            // nothing or the default customer. A maximum of zero turns the check off.
            if (valorMaximo > 0 && totalItens > valorMaximo && _movimento.Destinatario?.Padrao == true)
            {
                var clienteSelecionado = DialogHelper.Search<ClienteDTO>(Session);
                if (clienteSelecionado == null || clienteSelecionado.Padrao == true)
                {
                    return Result<bool>.Fail(new Error(111, "Valor do movimento ultrapassa o máximo permitido sem identificação", null));
                }

                // Both the PDV customer and the movement destinatario are replaced, so the chosen
                // customer stays for the rest of the sale.
                Cliente = clienteSelecionado;
                _movimento.Destinatario = clienteSelecionado.GetPessoaDTO();
            }
        }

        return true;
    }

    #endregion
}
