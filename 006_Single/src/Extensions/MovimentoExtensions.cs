/*
 * Turns an imported NF-e XML into a MovimentoDTO for the system and checks a movement against the
 * fields an NF-e needs before emission. ToMovimento is the entry point: it builds the header, then
 * fills transport, items with their taxes, and payment titles, and finally copies the XML tax
 * totals. Items and payment call the API through ApiHandler: stock and conversion-factor endpoints
 * for items, payment type and form searches for payment. The private helpers map NFe library types
 * (ICMS variants, CST/CSOSN codes, payment forms) onto the domain enums and DTOs. ValidarNfe
 * stands apart: it reads a finished movement and the company setup and gathers every missing
 * fiscal field as a message.
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using NFe.Classes;
using NFe.Classes.Informacoes.Detalhe.Tributacao;
using NFe.Classes.Informacoes.Pagamento;
using NFe.Utils;
using Single.ModelView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Single.Extensions
{
    public static class MovimentoExtensions
    {
        /// <summary>
        /// Does not stop at the first problem: each missing field sets IsValid to false and adds
        /// its own message, so a caller sees every gap at once. Only a null company returns early.
        /// </summary>
        public static ValidationNfeResult ValidarNfe(this MovimentoDTO movimento, EmpresaDTO empresa)
        {
            if (empresa == null)
                return new ValidationNfeResult { IsValid = false, Errors = ["Empresa não informada"] };

            var result = new ValidationNfeResult
            {
                IsValid = true,
                Errors = []
            };

            try
            {

                if (!empresa.RegimeTributario.HasValue)
                {
                    result.IsValid = false;
                    result.Errors.Add("Regime Tributário não informado na Configuração de Empresa");
                }

                if (!empresa.CodigoRegimeTributario.HasValue)
                {
                    result.IsValid = false;
                    result.Errors.Add("Código do Regime Tributário não informado na Configuração de Empresa");
                }

                if (string.IsNullOrWhiteSpace(empresa.DocRegistro))
                {
                    result.IsValid = false;
                    result.Errors.Add("Inscrição Estadual não informada na Configuração de Empresa");
                }

                // A missing Destinatario also fails this check: Natureza is then null, which is
                // not PessoaFisica, and DocRegistro is null. A natural person is the only case
                // where the registration may be blank.
                if (movimento.Destinatario?.Natureza != NaturezaPessoa.PessoaFisica && string.IsNullOrWhiteSpace(movimento.Destinatario?.DocRegistro))
                {
                    result.IsValid = false;
                    result.Errors.Add("Inscrição Estadual não informada para o Destinatário");
                }

                // A null item list is treated as empty, so a movement with no items passes the
                // per-item checks.
                foreach (var item in movimento.Itens ?? [])
                {
                    if (item.ItemMovimentoFiscal?.Ncm == null)
                    {
                        result.IsValid = false;
                        result.Errors.Add($"NCM não informado para o Item: {item.Produto}");
                    }

                    if (item.ItemMovimentoFiscal?.Cfop == null)
                    {
                        result.IsValid = false;
                        result.Errors.Add($"CFOP não informado para o Item: {item.Produto}");
                    }

                    if (item.ItemMovimentoFiscal?.Pis == null)
                    {
                        result.IsValid = false;
                        result.Errors.Add($"Tributação do PIS não informada para o Item: {item.Produto}");
                    }

                    if (item.ItemMovimentoFiscal?.Cofins == null)
                    {
                        result.IsValid = false;
                        result.Errors.Add($"Tributação do COFINS não informada para o Item: {item.Produto}");
                    }

                    if (item.ItemMovimentoFiscal?.Icms == null)
                    {
                        result.IsValid = false;
                        result.Errors.Add($"Tributação do ICMS não informada para o Item: {item.Produto}");
                    }

                    // IPI is required for every model except NFCe. A null MovimentoFiscal gives a
                    // null model, which is not NFCe, so IPI is then required too.
                    if (movimento.MovimentoFiscal?.ModeloDocumentoFiscal != ModeloDocumentoFiscal.NFCe)
                    {
                        if (item.ItemMovimentoFiscal?.Ipi == null)
                        {
                            result.IsValid = false;
                            result.Errors.Add($"Tributação do IPI não informada para o Item: {item.Produto}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                result.IsValid = false;
                result.Errors ??= [e.Message];
            }

            return result;
        }

        /// <summary>
        /// Returns null when the operation nature, counterpart or company is missing. Steps run in
        /// order: transport, items, payment, CalcularTotais over the filled items, then the tax
        /// totals of the XML header.
        /// </summary>
        public static async Task<MovimentoDTO> ToMovimento(this NFe.Classes.NFe nFe, NaturezaOperacaoDTO naturezaOperacao, PessoaDTO emitenteDestinatario, EmpresaDTO empresa, List<ProdutoXmlView> itensView, List<ReajusteICMSDTO> reajustes)
        {
            // The XML header alone cannot say which side is the company or how the items move, so
            // these three inputs are required.
            if (naturezaOperacao == null || emitenteDestinatario == null || empresa == null)
                return null;

            var movimento = new MovimentoDTO
            {
                DataEmissao = nFe.infNFe.ide.dhEmi.LocalDateTime,
                DataMovimento = nFe.infNFe.ide.dhSaiEnt?.LocalDateTime,
                Numero = $"{nFe.infNFe.ide.nNF}",
                NaturezaOperacao = naturezaOperacao,
                NaturezaMovimento = naturezaOperacao.NaturezaMovimento ?? 0,
                EmitenteDestinatario = emitenteDestinatario,
                MovimentoFiscal = new()
                {
                    ModeloDocumentoFiscal = (ModeloDocumentoFiscal)nFe.infNFe.ide.mod,
                    Serie = nFe.infNFe.ide.serie,
                    RegimeTributarioEmitente = (CodigoRegimeTributario)nFe.infNFe.emit.CRT
                },
                Itens = []
            };

            // The company fills whichever side the operation nature says it occupies; the
            // counterpart is kept in EmitenteDestinatario either way, and Pagamento later uses it
            // to set the title parties.
            if (naturezaOperacao.EmpresaEmitente)
                movimento.Emitente = empresa.GetPessoaDTO();
            else
                movimento.Destinatario = empresa.GetPessoaDTO();

            Transporte(movimento.MovimentoFiscal, nFe.infNFe.transp);

            // A company with no CodigoRegimeTributario is treated as Simples Nacional when
            // choosing ICMS codes for the items.
            await Itens(movimento.Itens, itensView, nFe.infNFe.det, naturezaOperacao, empresa.CodigoRegimeTributario ?? CodigoRegimeTributario.SimplesNacional);

            await Pagamento(movimento, nFe, empresa);

            movimento.CalcularTotais();

            Total(movimento.MovimentoFiscal, nFe.infNFe.total);

            return movimento;
        }

        /// <summary>
        /// Builds the movement's payment from the XML's duplicatas (cobr.dup) when present,
        /// otherwise from the pag/detPag groups. Movimento.Pagamento is assigned only at the end,
        /// so an early return or a caught exception leaves the movement with no payment.
        /// </summary>
        private static async Task Pagamento(MovimentoDTO movimento, NFe.Classes.NFe nFe, EmpresaDTO empresa)
        {
            // Nothing to import when there are neither duplicatas nor pag entries.
            if ((nFe.infNFe.cobr == null || nFe.infNFe.cobr.dup == null) &&
                (nFe.infNFe.pag == null || nFe.infNFe.pag.Count == 0))
                return;

            try
            {
                var pagamento = new PagamentoDTO { Itens = [] };

                // Payment types and forms are looked up through the API with an empty search; a
                // failed search ends the step without a payment.
                var tiposResult = await ApiHandler.TipoPagamentoController().Search(new Dominio.Info.SearchInfo());
                if (!tiposResult.IsSuccess)
                    return;

                var tiposPagamento = tiposResult.Value.Items;

                var formasResult = await ApiHandler.FormaPagamentoController().Search(new Dominio.Info.SearchInfo());
                if (!formasResult.IsSuccess)
                    return;

                var formasPagamento = formasResult.Value.Items;
                // The form is chosen by installment count: three duplicatas select the first form
                // whose Parcelas is 3; pag entries with no duplicatas use 1.
                var parcelas = nFe.infNFe.cobr != null && nFe.infNFe.cobr.dup != null ? nFe.infNFe.cobr.dup.Count : 1;
                var formaPagamento = formasPagamento?.FirstOrDefault(x => x.Parcelas == parcelas);

                // Duplicatas take precedence: when they exist, the pag groups are not read at all.
                if (nFe.infNFe.cobr != null && nFe.infNFe.cobr.dup != null)
                {
                    var tipoPagamento = FormaPagamento.fpBoletoBancario.FromFormaPagamento(tiposPagamento ?? []);

                    // All duplicatas become one payment item whose value is their sum; for
                    // duplicatas of 100 and 150 the item is worth 250 and holds two installments.
                    var item = CreateItemPagamento(movimento, nFe, empresa, formaPagamento, tipoPagamento, nFe.infNFe.cobr.dup.Sum(x => x.vDup));
                    if (item == null || item.Titulo == null)
                        return;

                    foreach (var dup in nFe.infNFe.cobr.dup)
                    {
                        item.Titulo.ItemTitulos ??= [];

                        item.Titulo.ItemTitulos.Add(new ItemTituloDTO
                        {
                            Parcela = int.Parse(dup.nDup),
                            Valor = dup.vDup,
                            DataVencimento = dup.dVenc
                        });
                    }

                    pagamento.Itens.Add(item);
                }
                else if (nFe.infNFe.pag != null)
                {
                    // Each detPag becomes its own payment item with one installment due on the
                    // movement date.
                    foreach (var pag in nFe.infNFe.pag)
                    {
                        foreach (var detPag in pag.detPag)
                        {
                            var tipoPagamento = detPag.tPag.FromFormaPagamento(tiposPagamento ?? []);

                            if (tipoPagamento != null)
                            {
                                if (tipoPagamento != null && tipoPagamento.ModalidadePagamento == ModalidadePagamento.CartaoDeCredito)
                                {
                                    // When the company is not the emitter, a credit card payment
                                    // is recorded as the first duplicata mercantil type. If none
                                    // exists, CreateItemPagamento returns null and this detPag is
                                    // skipped.
                                    if (movimento.NaturezaOperacao?.EmpresaEmitente == false)
                                        tipoPagamento = tiposPagamento?.FirstOrDefault(x => x.ModalidadePagamento == ModalidadePagamento.DuplicataMercantil);
                                }

                                var item = CreateItemPagamento(movimento, nFe, empresa, formaPagamento, tipoPagamento, detPag.vPag);

                                if (item != null && item.Titulo != null)
                                {
                                    item.Titulo.ItemTitulos ??= [];

                                    item.Titulo.ItemTitulos.Add(new ItemTituloDTO { Parcela = 1, Valor = detPag.vPag, DataVencimento = movimento.DataMovimento });

                                    pagamento.Itens.Add(item);
                                }
                            }
                        }
                    }
                }

                movimento.Pagamento = pagamento;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns null unless both a payment type and a form were found; callers skip the payment
        /// in that case.
        /// </summary>
        private static ItemPagamentoDTO CreateItemPagamento(MovimentoDTO movimento, NFe.Classes.NFe nFe, EmpresaDTO empresa, FormaPagamentoDTO formaPagamento, TipoPagamentoDTO tipoPagamento, decimal valor)
        {
            if (tipoPagamento == null || formaPagamento == null)
                return null;

            var item = new ItemPagamentoDTO
            {
                Titulo = new()
                {
                    DataEmissao = nFe.infNFe.ide.dhEmi.LocalDateTime,
                    Natureza = movimento.NaturezaOperacao?.NaturezaTitulo,
                    ItemTitulos = [],
                    FormaPagamento = formaPagamento
                },
                TipoPagamento = tipoPagamento,
                FormaPagamento = formaPagamento,
                Valor = valor
            };

            // The title's direction follows the title nature: with EmpresaEmitente true the
            // company issues it to the counterpart. Otherwise, and also when NaturezaTitulo is
            // null, the counterpart issues it to the company.
            if (movimento.NaturezaOperacao?.NaturezaTitulo?.EmpresaEmitente == true)
            {
                item.Titulo.Emitente = empresa.GetPessoaDTO();
                item.Titulo.Destinatario = movimento.EmitenteDestinatario;
            }
            else
            {
                item.Titulo.Emitente = movimento.EmitenteDestinatario;
                item.Titulo.Destinatario = empresa.GetPessoaDTO();
            }

            return item;
        }

        /// <summary>
        /// Builds one movement item per view row that has both a matching det (same nItem) and a
        /// synced product; other rows are dropped. Each item is appended to the list passed in,
        /// which ToMovimento then reads.
        /// </summary>
        private static async Task Itens(List<ItemMovimentoDTO> itens, List<ProdutoXmlView> itensView, List<NFe.Classes.Informacoes.Detalhe.det> det, NaturezaOperacaoDTO natureza, CodigoRegimeTributario regimeTributario)
        {
            if (itens == null)
                itens = [];

            // The unit is matched by comparing each UnidadeMedida name with the view's unit text,
            // ignoring case. With no match the enum's default value is used.
            var unidades = Enum.GetValues<UnidadeMedida>().ToList();

            foreach (var item in itensView)
            {
                var detItem = det.Where(x => x.nItem == item.NItem).FirstOrDefault();
                if (detItem != null && item.SyncedProduto != null)
                {
                    var itemMovimento = new ItemMovimentoDTO
                    {
                        Produto = item.SyncedProduto,
                        ValorUnitario = item.ValorUnitario ?? 0,
                        NItem = item.NItem,
                        ValorFrete = detItem.prod.vFrete ?? 0,
                        ValorDespesas = detItem.prod.vOutro ?? 0,
                        ValorDesconto = detItem.prod.vDesc ?? 0,
                    };

                    var unidade = unidades.FirstOrDefault(x => $"{x}".Equals(item.Unidade, StringComparison.InvariantCultureIgnoreCase));

                    itemMovimento.Quantidade = item.Quantidade ?? 0;
                    itemMovimento.UnidadeMedida = unidade;

                    // Looks for the product's conversion factor for this commercial unit. A
                    // missing factor is created and saved, and a different factor from the view
                    // replaces the stored one and is saved; an equal one makes no API call.
                    var fator = itemMovimento.Produto.FatoresConversao?.Where(x => x.UnidadeCom == unidade).FirstOrDefault();

                    if (fator == null)
                    {
                        fator = new FatorConversaoDTO
                        {
                            UnidadeEst = itemMovimento.Produto.UnidadeMedida,
                            UnidadeCom = unidade,
                            Fator = item.FatorConversao
                        };

                        // The new factor is added to the product's list only when that list
                        // exists, so the conversion below can find it on the product.
                        itemMovimento.Produto?.FatoresConversao?.Add(fator);

                        await ApiHandler.ProdutosController().SaveFatorConversao(fator);
                    }
                    else if (fator.Fator != item.FatorConversao)
                    {
                        fator.Fator = item.FatorConversao;

                        await ApiHandler.ProdutosController().SaveFatorConversao(fator);
                    }

                    // Runs after the factor step so the product's factor list reflects the value
                    // from the view.
                    itemMovimento.QuantidadeConvertida = itemMovimento.Produto.QuantidadeConvertida(unidade, itemMovimento.Quantidade);

                    var response = await ApiHandler.ItemEstoqueController().GetByProduto(item.SyncedProduto.Id);
                    // The stock item is looked up by product; on a failed call Movimentar is
                    // skipped. On success the first stock entry is passed, which may be null when
                    // the list is empty.
                    if (response.IsSuccess)
                        itemMovimento.Movimentar(natureza, response.Value.FirstOrDefault());

                    // Taxes are set before CalcularTotalItem so the item total is computed with
                    // the fiscal data in place.
                    ItemTributacao(itemMovimento, detItem, natureza.NaturezaMovimento ?? 0, regimeTributario);

                    itemMovimento.CalcularTotalItem();

                    itens.Add(itemMovimento);
                }
            }
        }

        /// <summary>
        /// The ICMS values come from the XML, while the CSTs come from the product's fiscal setup.
        /// An entry takes the product's inbound (Entrada) codes and an exit takes its outbound ones,
        /// with fallbacks when these are unset.
        /// </summary>
        private static void ItemTributacao(ItemMovimentoDTO item, NFe.Classes.Informacoes.Detalhe.det det, NaturezaMovimento naturezaMovimento, CodigoRegimeTributario regimeTributario)
        {
            if (item.Produto == null)
                return;

            // Any nature other than Saida takes the product's entry CFOP.
            item.ItemMovimentoFiscal = new ItemMovimentoFiscalDTO
            {
                Cest = item.Produto.Cest,
                Cfop = naturezaMovimento == NaturezaMovimento.Saida ? item.Produto.ConfiguracaoFiscal?.CfopSaida : item.Produto.ConfiguracaoFiscal?.CfopEntrada,
                Ncm = item.Produto.Ncm,
                ValorFrete = det.prod.vFrete ?? 0,
                ValorTributos = det.imposto.vTotTrib ?? 0
            };

            // Fills ICMS values from the XML's ICMS variant; the CST chosen below replaces
            // whatever code that step left.
            item.ItemMovimentoFiscal.Icms = item.ItemMovimentoFiscal.ICMS(det.imposto.ICMS.TipoICMS);

            // CST is set only for Entrada and Saida; any other nature keeps the IcmsDTO from ICMS
            // without a code assigned here.
            if (naturezaMovimento == NaturezaMovimento.Entrada)
            {
                if (regimeTributario == CodigoRegimeTributario.SimplesNacional)
                    item.ItemMovimentoFiscal.Icms.Cst = item.Produto.ConfiguracaoFiscal?.TributacaoICMS?.CsosnEntrada ?? CstICMS.EmbutidoSimples_102;
                else
                    item.ItemMovimentoFiscal.Icms.Cst = item.Produto.ConfiguracaoFiscal?.TributacaoICMS?.CstEntrada ?? CstICMS.ST_60;
            }

            if (naturezaMovimento == NaturezaMovimento.Saida)
            {
                if (regimeTributario == CodigoRegimeTributario.SimplesNacional)
                    item.ItemMovimentoFiscal.Icms.Cst = item.Produto.ConfiguracaoFiscal?.TributacaoICMS?.CsosnSaida ?? CstICMS.EmbutidoSimples_102;
                else
                    item.ItemMovimentoFiscal.Icms.Cst = item.Produto.ConfiguracaoFiscal?.TributacaoICMS?.CstSaida ?? CstICMS.ST_60;
            }

            // With IPI in the XML, values come from it and the CST from the product. Without it,
            // only an entry gets an IPI of CST 49, so an exit keeps Ipi null, which ValidarNfe
            // reports for models other than NFCe.
            if (det.imposto.IPI != null)
            {
                item.ItemMovimentoFiscal.Ipi = new IpiDTO
                {
                    Cst = naturezaMovimento != NaturezaMovimento.Entrada ? item.Produto.ConfiguracaoFiscal?.TributacaoIPI?.CstSaida ?? CstIPI.Outros_99 : item.Produto.ConfiguracaoFiscal?.TributacaoIPI?.CstEntrada ?? CstIPI.OutrasEntradas_49,
                    Valor = det.imposto.IPI.TipoIPI.GetIpiValue(),
                    Percentual = det.imposto.IPI.TipoIPI.GetIpiPercent(),
                };
            }
            else
            {
                if (naturezaMovimento == NaturezaMovimento.Entrada)
                {
                    item.ItemMovimentoFiscal.Ipi = new IpiDTO { Cst = CstIPI.OutrasEntradas_49 };
                }
            }

            // Exits fall back to PIS/COFINS CST 49 and entries to CST 99 when the product has no
            // code set.
            item.ItemMovimentoFiscal.Pis = new PisDTO
            {
                Cst = naturezaMovimento != NaturezaMovimento.Entrada ? item.Produto.ConfiguracaoFiscal?.TributacaoPISCOFINS?.CstPISSaida ?? CstPIS.OutrasOperacoes_49 : item.Produto.ConfiguracaoFiscal?.TributacaoPISCOFINS?.CstPISEntrada ?? CstPIS.Outros_99
            };

            item.ItemMovimentoFiscal.Cofins = new CofinsDTO
            {
                Cst = naturezaMovimento != NaturezaMovimento.Entrada ? item.Produto.ConfiguracaoFiscal?.TributacaoPISCOFINS?.CstCOFINSSaida ?? CstCOFINS.OutrasOperacoes_49 : item.Produto.ConfiguracaoFiscal?.TributacaoPISCOFINS?.CstCOFINSEntrada ?? CstCOFINS.Outros_99
            };
        }

        /// <summary>
        /// Copies the fields of whichever ICMS variant the XML holds into a new IcmsDTO; a variant
        /// not listed returns an empty IcmsDTO. Enum fields are cast by their numeric value, and
        /// optional XML fields become 0 when absent.
        /// </summary>
        private static IcmsDTO ICMS(this ItemMovimentoFiscalDTO itemMovimentoFiscal, NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.ICMSBasico tipoICMS)
        {
            var icms = new IcmsDTO();

            if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMS00 icms00)
            {
                icms.ModalidadeBase = (ModalidadeBaseIcms)icms00.modBC;
                icms.BaseCalculo = icms00.vBC;
                icms.Percentual = icms00.pICMS;
                icms.Valor = icms00.vICMS;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMS10 icms10)
            {
                icms.ModalidadeBase = (ModalidadeBaseIcms)icms10.modBC;
                icms.BaseCalculo = icms10.vBC;
                icms.Percentual = icms10.pICMS;
                icms.Valor = icms10.vICMS;
                icms.ModalidadeBaseSubstituido = (ModalidadeBaseIcmsSubstituido)icms10.modBCST;
                icms.PercentualMVA = icms10.pMVAST ?? 0;
                icms.PercentualReducaoSubstituido = icms10.pRedBCST ?? 0;
                icms.PercentualSubstituido = icms10.pICMSST;
                icms.ValorSubstituido = icms10.vICMSST;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMS20 icms20)
            {
                icms.ModalidadeBase = (ModalidadeBaseIcms)icms20.modBC;
                icms.PercentualReducao = icms20.pRedBC;
                icms.BaseCalculo = icms20.vBC;
                icms.Percentual = icms20.pICMS;
                icms.Valor = icms20.vICMS;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMS30 icms30)
            {
                icms.ModalidadeBaseSubstituido = (ModalidadeBaseIcmsSubstituido)icms30.modBCST;
                icms.PercentualMVA = icms30.pMVAST ?? 0;
                icms.PercentualReducaoSubstituido = icms30.pRedBCST ?? 0;
                icms.PercentualSubstituido = icms30.pICMSST;
                icms.ValorSubstituido = icms30.vICMSST;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMS51 icms51)
            {
                icms.ModalidadeBase = (ModalidadeBaseIcms?)icms51.modBC;
                icms.PercentualReducao = icms51.pRedBC ?? 0;
                icms.BaseCalculo = icms51.vBC ?? 0;
                icms.Percentual = icms51.pICMS ?? 0;
                icms.Valor = icms51.vICMS ?? 0;
                icms.Valor = icms51.vICMSOp ?? 0;
                icms.PercentualDiferimento = icms51.pDif ?? 0;
                icms.ValorDeferimento = icms51.vICMSDif ?? 0;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMS60 icms60)
            {
                // CST 60 carries only retained substitution data, so the own-operation fields stay
                // unset.
                icms.PercentualSubstituido = icms60.pST ?? 0;
                icms.BaseSubstituidoRetido = icms60.vBCSTRet ?? 0;
                icms.SubstituidoRetido = icms60.vICMSSTRet ?? 0;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMS70 icms70)
            {
                icms.ModalidadeBase = (ModalidadeBaseIcms)icms70.modBC;
                icms.PercentualReducao = icms70.pRedBC;
                icms.BaseCalculo = icms70.vBC;
                icms.Percentual = icms70.pICMS;
                icms.Valor = icms70.vICMS;
                icms.ModalidadeBaseSubstituido = (ModalidadeBaseIcmsSubstituido)icms70.modBCST;
                icms.PercentualMVA = icms70.pMVAST ?? 0;
                icms.PercentualReducaoSubstituido = icms70.pRedBCST ?? 0;
                // For ICMS70 and ICMS90, BaseCalculoSubstituido is taken from vBCST.
                icms.BaseCalculoSubstituido = icms70.vBCST;
                icms.PercentualSubstituido = icms70.pICMSST;
                icms.ValorSubstituido = icms70.vICMSST;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMS90 icms90)
            {
                icms.ModalidadeBase = (ModalidadeBaseIcms?)icms90.modBC;
                icms.PercentualReducao = icms90.pRedBC ?? 0;
                icms.BaseCalculo = icms90.vBC ?? 0;
                icms.Percentual = icms90.pICMS ?? 0;
                icms.Valor = icms90.vICMS ?? 0;
                icms.ModalidadeBaseSubstituido = (ModalidadeBaseIcmsSubstituido?)icms90.modBCST;
                icms.PercentualMVA = icms90.pMVAST ?? 0;
                icms.PercentualReducaoSubstituido = icms90.pRedBCST ?? 0;
                icms.BaseCalculoSubstituido = icms90.vBCST ?? 0;
                icms.PercentualSubstituido = icms90.pICMSST ?? 0;
                icms.ValorSubstituido = icms90.vICMSST ?? 0;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMSSN101 icmssn101)
            {
                // For Simples Nacional 101 only the credit percentage and amount are carried.
                icms.PercentualCreditoSimplesNacional = icmssn101.pCredSN;
                icms.CreditoSimplesNacional = icmssn101.vCredICMSSN;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMSSN201 icmssn201)
            {
                icms.ModalidadeBaseSubstituido = (ModalidadeBaseIcmsSubstituido)icmssn201.modBCST;
                icms.PercentualMVA = icmssn201.pMVAST ?? 0;
                icms.PercentualReducaoSubstituido = icmssn201.pRedBCST ?? 0;
                icms.BaseCalculoSubstituido = icmssn201.vBCST;
                icms.PercentualSubstituido = icmssn201.pICMSST;
                icms.ValorSubstituido = icmssn201.vICMSST;
                icms.PercentualCreditoSimplesNacional = icmssn201.pCredSN;
                icms.CreditoSimplesNacional = icmssn201.vCredICMSSN;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMSSN202 icmssn202)
            {
                icms.ModalidadeBaseSubstituido = (ModalidadeBaseIcmsSubstituido)icmssn202.modBCST;
                icms.PercentualMVA = icmssn202.pMVAST ?? 0;
                icms.PercentualReducaoSubstituido = icmssn202.pRedBCST ?? 0;
                icms.BaseCalculoSubstituido = icmssn202.vBCST;
                icms.PercentualSubstituido = icmssn202.pICMSST;
                icms.ValorSubstituido = icmssn202.vICMSST;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMSSN500 icmssn500)
            {
                // CSOSN 500 mirrors CST 60: retained base and value, plus the substitute's ICMS as
                // ValorSubstituido.
                icms.BaseSubstituidoRetido = icmssn500.vBCSTRet ?? 0;
                icms.SubstituidoRetido = icmssn500.vICMSSTRet ?? 0;
                icms.PercentualSubstituido = icmssn500.pST ?? 0;
                icms.ValorSubstituido = icmssn500.vICMSSubstituto ?? 0;
            }
            else if (tipoICMS is NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.ICMSSN900 icmssn900)
            {
                icms.ModalidadeBase = (ModalidadeBaseIcms?)icmssn900.modBC;
                icms.PercentualMVA = icmssn900.pMVAST ?? 0;
                icms.PercentualReducao = icmssn900.pRedBC ?? 0;
                icms.BaseCalculo = icmssn900.vBC ?? 0;
                icms.Percentual = icmssn900.pICMS ?? 0;
                icms.Valor = icmssn900.vICMS ?? 0;
                icms.ModalidadeBaseSubstituido = (ModalidadeBaseIcmsSubstituido?)icmssn900.modBCST;
                icms.PercentualReducaoSubstituido = icmssn900.pRedBCST ?? 0;
                icms.BaseCalculoSubstituido = icmssn900.vBCST ?? 0;
                icms.PercentualSubstituido = icmssn900.pICMSST ?? 0;
                icms.ValorSubstituido = icmssn900.vICMSST ?? 0;
                icms.PercentualCreditoSimplesNacional = icmssn900.pCredSN ?? 0;
                icms.CreditoSimplesNacional = icmssn900.vCredICMSSN ?? 0;
            }

            return icms;
        }

        /// <summary>
        /// With no transp group every field is null and the freight mode falls back to
        /// SemTransporte.
        /// </summary>
        private static void Transporte(MovimentoFiscalDTO movimentoFiscal, NFe.Classes.Informacoes.Transporte.transp transp)
        {
            movimentoFiscal.Transporte = new TransporteDTO
            {
                Uf = transp?.transporta?.UF,
                ModalidadeFrete = (Dominio.Enumerations.ModalidadeFrete?)transp?.modFrete ?? Dominio.Enumerations.ModalidadeFrete.SemTransporte,
                Placa = transp?.veicTransp?.placa,
                RNTC = transp?.veicTransp?.RNTC,
            };
        }

        /// <summary>
        /// Public so it can be called alone. It replaces the ICMS, PIS and COFINS totals and the
        /// total-taxes value with the XML header values, taking the ICMS base vBC as the base for
        /// PIS and COFINS.
        /// </summary>
        public static void Total(MovimentoFiscalDTO movimentoFiscal, NFe.Classes.Informacoes.Total.total total)
        {
            movimentoFiscal.ICMSTotal = new()
            {
                BaseCalculo = total.ICMSTot.vBC,
                BaseCalculoSubstituido = total.ICMSTot.vBCST,
                Valor = total.ICMSTot.vICMS,
                ValorSubstituido = total.ICMSTot.vST,
                Outras = total.ICMSTot.vOutro,
            };

            movimentoFiscal.PISTotal = new()
            {
                BaseCalculo = total.ICMSTot.vBC,
                Valor = total.ICMSTot.vPIS
            };

            movimentoFiscal.COFINSTotal = new()
            {
                BaseCalculo = total.ICMSTot.vBC,
                Valor = total.ICMSTot.vCOFINS
            };

            // An absent vTotTrib becomes 0.
            movimentoFiscal.ValorTotalTributos = total.ICMSTot.vTotTrib ?? 0;

            // NFCe returns before the IPI block, so IPITotal keeps whatever it held before.
            if (movimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
                return;

            movimentoFiscal.IPITotal = new()
            {
                BaseCalculo = total.ICMSTot.vBC,
                Valor = total.ICMSTot.vIPI
            };
        }

        /// <summary>
        /// Reads the CST property of the runtime ICMS variant first and the CSOSN property second,
        /// using the domain code of the first one found; null when neither gives a value.
        /// </summary>
        public static CstICMS? GetCstICMS(NFe.Classes.Informacoes.Detalhe.det det)
        {
            var csticms = det.imposto.ICMS.TipoICMS.GetPropertyValue<NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms?>("CST");
            if (csticms != null)
                return csticms.ToCstICMS();

            var csosn = det.imposto.ICMS.TipoICMS.GetPropertyValue<NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms?>("CSOSN");
            if (csosn != null)
                return csosn.ToCstICMS();

            return null;
        }

        /// <summary>
        /// Partition and representative codes fold into their base code: CstPart10 gives ST_10,
        /// CstRep41 gives ST_41, CstRep60 gives ST_60 and CstPart90 gives ST_90. A code not listed,
        /// or null, gives null.
        /// </summary>
        private static CstICMS? ToCstICMS(this NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms? csticms)
        {
            if (csticms != null)
                switch (csticms)
                {
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst00: return CstICMS.TribIntegralmente_00;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst02: return CstICMS.ST_02;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst10: return CstICMS.ST_10;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.CstPart10: return CstICMS.ST_10;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst15: return CstICMS.ST_15;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst20: return CstICMS.ST_20;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst30: return CstICMS.ST_30;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst40: return CstICMS.ST_40;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst41: return CstICMS.ST_41;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.CstRep41: return CstICMS.ST_41;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst50: return CstICMS.ST_50;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst51: return CstICMS.ST_51;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst53: return CstICMS.ST_53;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst60: return CstICMS.ST_60;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.CstRep60: return CstICMS.ST_60;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst61: return CstICMS.ST_61;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst70: return CstICMS.ST_70;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.Cst90: return CstICMS.ST_90;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csticms.CstPart90: return CstICMS.ST_90;
                }

            return null;
        }

        /// <summary>
        /// Maps each CSOSN onto the EmbutidoSimples code with the same number; null or an unlisted
        /// value gives null.
        /// </summary>
        private static CstICMS? ToCstICMS(this NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms? csosnicms)
        {
            if (csosnicms != null)
                switch (csosnicms)
                {
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms.Csosn101: return CstICMS.EmbutidoSimples_101;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms.Csosn102: return CstICMS.EmbutidoSimples_102;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms.Csosn103: return CstICMS.EmbutidoSimples_103;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms.Csosn201: return CstICMS.EmbutidoSimples_201;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms.Csosn202: return CstICMS.EmbutidoSimples_202;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms.Csosn203: return CstICMS.EmbutidoSimples_203;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms.Csosn300: return CstICMS.EmbutidoSimples_300;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms.Csosn400: return CstICMS.EmbutidoSimples_400;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms.Csosn500: return CstICMS.EmbutidoSimples_500;
                    case NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos.Csosnicms.Csosn900: return CstICMS.EmbutidoSimples_900;
                }

            return null;
        }

        /// <summary>
        /// Finds the first registered payment type for an NF-e payment form. Debit card is matched
        /// as a CartaoDeCredito modality with NaturezaCartao Debito. fpSemPagamento gives null, and
        /// any form not listed takes the first type in the list, or null when the list is empty.
        /// </summary>
        private static TipoPagamentoDTO FromFormaPagamento(this FormaPagamento formaPagamento, List<TipoPagamentoDTO> tiposPagamento)
        {
            return formaPagamento switch
            {
                FormaPagamento.fpDinheiro => tiposPagamento.FirstOrDefault(x => x.ModalidadePagamento == ModalidadePagamento.Dinheiro),
                FormaPagamento.fpCartaoCredito => tiposPagamento.FirstOrDefault(x => x.ModalidadePagamento == ModalidadePagamento.CartaoDeCredito && x.NaturezaCartao == NaturezaCartao.Credito),
                FormaPagamento.fpCartaoDebito => tiposPagamento.FirstOrDefault(x => x.ModalidadePagamento == ModalidadePagamento.CartaoDeCredito && x.NaturezaCartao == NaturezaCartao.Debito),
                FormaPagamento.fpPagamentoInstantaneoPIXEstatico => tiposPagamento.FirstOrDefault(x => x.ModalidadePagamento == ModalidadePagamento.Pix),
                FormaPagamento.fpCreditoEmLoja => tiposPagamento.FirstOrDefault(x => x.ModalidadePagamento == ModalidadePagamento.CreditoLoja),
                FormaPagamento.fpBoletoBancario => tiposPagamento.FirstOrDefault(x => x.ModalidadePagamento == ModalidadePagamento.BoletoBancario),
                FormaPagamento.fpCheque => tiposPagamento.FirstOrDefault(x => x.ModalidadePagamento == ModalidadePagamento.Cheque),
                FormaPagamento.fpProgramadefidelidade => tiposPagamento.FirstOrDefault(x => x.ModalidadePagamento == ModalidadePagamento.ProgramaFidelidade),
                FormaPagamento.fpSemPagamento => null,
                _ => tiposPagamento.FirstOrDefault(),
            };
        }
    }
}
