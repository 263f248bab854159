using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Results;

namespace Dominio.Extensions
{
    /// <summary>
    /// Totals, stock movement, fiscal setup and references of movements and their items.
    /// </summary>
    public static class MovimentoExtensions
    {
        /// <summary>
        /// The quantity in the product's stock unit. A quantity in another unit is multiplied by
        /// that unit's conversion factor; with no factor for it, the quantity stays as it is.
        /// </summary>
        public static decimal QuantidadeConvertida(this ProdutoDTO? produto, UnidadeMedida unidade, decimal quantidade)
        {
            if (produto == null || unidade == produto.UnidadeMedida)
                return quantidade;

            FatorConversaoDTO? fator = produto.FatoresConversao?.FirstOrDefault(x => x.UnidadeCom == unidade);
            return fator != null ? quantidade * fator.Fator : quantidade;
        }

        /// <summary>
        /// Total = unit price × quantity − discount + surcharge + expenses + freight.
        /// </summary>
        public static void CalcularTotalItem(this ItemMovimentoDTO item)
        {
            item.ValorTotal = item.ValorUnitario * item.Quantidade - item.ValorDesconto + item.AcrescimoTotal;
        }

        /// <summary>
        /// Item totals are refreshed, then the movement's subtotal, discount, surcharge, expenses
        /// and freight become the sums of its items. With fiscal data, the ICMS, IPI (not on an
        /// NFC-e), PIS and COFINS totals become the sums of the items' taxes.
        /// </summary>
        public static void CalcularTotais(this MovimentoDTO movimento)
        {
            List<ItemMovimentoDTO> itens = movimento.Itens ?? [];
            itens.ForEach(x => x.CalcularTotalItem());

            movimento.ValorSubTotal = itens.Sum(x => x.ValorUnitario * x.Quantidade);
            movimento.ValorDesconto = itens.Sum(x => x.ValorDesconto);
            movimento.ValorAcrescimo = itens.Sum(x => x.ValorAcrescimo);
            movimento.ValorDespesas = itens.Sum(x => x.ValorDespesas);
            movimento.ValorFrete = itens.Sum(x => x.ValorFrete);
            movimento.ValorTotal = itens.Sum(x => x.ValorTotal);

            MovimentoFiscalDTO? fiscal = movimento.MovimentoFiscal;
            if (fiscal == null)
                return;

            fiscal.ICMSTotal = new ImpostoTotalDTO();
            fiscal.PISTotal = new ImpostoTotalDTO();
            fiscal.COFINSTotal = new ImpostoTotalDTO();
            fiscal.IPITotal = fiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe ? null : new ImpostoTotalDTO();

            foreach (ItemMovimentoDTO item in itens.Where(x => x.ItemMovimentoFiscal != null))
            {
                ItemMovimentoFiscalDTO tributos = item.ItemMovimentoFiscal;
                IcmsDTO? icms = tributos.Icms;
                if (icms != null)
                {
                    // Summed as the item's NF-e line carries them: the groups with a substitution value add to
                    // the ST totals, and those with a base and value of their own (CSOSN 900 and the CSTs but
                    // 30, 40, 41, 50 and 60) to the ICMS totals.
                    if ((int)icms.Cst is not (0 or 20 or 40 or 41 or 50 or 51 or 60 or 101 or 102 or 103 or 300 or 400 or 500))
                    {
                        fiscal.ICMSTotal.BaseCalculoSubstituido += icms.BaseCalculoSubstituido;
                        fiscal.ICMSTotal.ValorSubstituido += icms.ValorSubstituido;
                    }

                    if ((int)icms.Cst is (< 100 and not (30 or 40 or 41 or 50 or 60)) or 900)
                    {
                        decimal baseIcms = icms.BaseCalculoIcms(item.ValorTotal);
                        fiscal.ICMSTotal.BaseCalculo += baseIcms;
                        fiscal.ICMSTotal.Valor += ValorImposto(icms.Valor, baseIcms, icms.Percentual) - (icms.Cst == CstICMS.ST_51 ? icms.ValorDeferimento : 0);
                    }
                }

                if (fiscal.IPITotal != null && tributos.Ipi != null && (int)tributos.Ipi.Cst is 0 or 49 or 50 or 99)
                {
                    fiscal.IPITotal.BaseCalculo += item.ValorTotal;
                    fiscal.IPITotal.Valor += ValorImposto(tributos.Ipi.Valor, item.ValorTotal, tributos.Ipi.Percentual);
                }

                if (tributos.Pis != null && (int)tributos.Pis.Cst is not (>= 4 and <= 9))
                {
                    fiscal.PISTotal.BaseCalculo += item.ValorTotal;
                    fiscal.PISTotal.Valor += ValorImposto(tributos.Pis.Valor, item.ValorTotal, tributos.Pis.Percentual);
                }

                if (tributos.Cofins != null && (int)tributos.Cofins.Cst is not (>= 4 and <= 9))
                {
                    fiscal.COFINSTotal.BaseCalculo += item.ValorTotal;
                    fiscal.COFINSTotal.Valor += ValorImposto(tributos.Cofins.Valor, item.ValorTotal, tributos.Cofins.Percentual);
                }
            }
        }

        /// <summary>An item's tax: the value set, or else the rate over the base, rounded to cents.</summary>
        public static decimal ValorImposto(decimal informado, decimal baseCalculo, decimal percentual) => informado != 0 ? informado : Math.Round(baseCalculo * percentual / 100, 2);

        /// <summary>An item's ICMS base: the one set, else the item's value less the reduction.</summary>
        public static decimal BaseCalculoIcms(this IcmsDTO icms, decimal valorItem) => icms.BaseCalculo != 0 ? icms.BaseCalculo : Math.Round(valorItem * (1 - icms.PercentualReducao / 100), 2);

        /// <summary>
        /// The movement's discount is shared in proportion to each item's value, the last item
        /// taking the rounding difference, and the totals are computed again.
        /// </summary>
        public static void RatearValores(this MovimentoDTO movimento)
        {
            List<ItemMovimentoDTO> itens = movimento.Itens ?? [];
            decimal valorTotal = itens.Sum(x => x.ValorUnitario * x.Quantidade);
            decimal desconto = movimento.ValorDesconto;

            foreach (ItemMovimentoDTO item in itens)
                item.ValorDesconto = valorTotal != 0m ? Math.Round(item.ValorUnitario * item.Quantidade * desconto / valorTotal, 2) : 0m;

            if (itens.Count > 0)
                itens.Last().ValorDesconto += desconto - itens.Sum(x => x.ValorDesconto);

            movimento.CalcularTotais();
        }

        /// <summary>
        /// Interstate when both parties have a state and the states differ.
        /// </summary>
        public static bool OperacaoInterestadual(this MovimentoDTO movimento)
        {
            string? ufEmitente = movimento.Emitente?.Endereco?.UF;
            string? ufDestinatario = movimento.Destinatario?.Endereco?.UF;

            return !string.IsNullOrWhiteSpace(ufEmitente) && !string.IsNullOrWhiteSpace(ufDestinatario)
                && !string.Equals(ufEmitente, ufDestinatario, StringComparison.OrdinalIgnoreCase);
        }

        public static void Cancelar(this MovimentoDTO movimento, SituacaoMovimento situacao)
        {
            movimento.Cancelado = true;
            movimento.SituacaoMovimento = situacao;
            movimento.Pagamento?.Cancelar();
        }

        /// <summary>
        /// Copies the earlier movement's counterpart, employee and items (as new items that move
        /// stock under this movement's nature) and lists it as referenced. With importarPagamento
        /// its payment comes too.
        /// </summary>
        public static void Referenciar(this MovimentoDTO movimento, MovimentoDTO? movimentoOrigem, List<ItemEstoqueDTO>? itensEstoque, bool importarPagamento = false)
        {
            if (movimentoOrigem == null)
                return;

            movimento.EmitenteDestinatario ??= movimentoOrigem.EmitenteDestinatario;
            movimento.Funcionario ??= movimentoOrigem.Funcionario;
            movimento.Itens ??= [];

            foreach (ItemMovimentoDTO itemOrigem in movimentoOrigem.Itens ?? [])
            {
                ItemMovimentoDTO item = new()
                {
                    NItem = movimento.Itens.Count + 1,
                    Produto = itemOrigem.Produto,
                    UnidadeMedida = itemOrigem.UnidadeMedida,
                    Quantidade = itemOrigem.Quantidade,
                    QuantidadeConvertida = itemOrigem.QuantidadeConvertida,
                    ValorUnitario = itemOrigem.ValorUnitario,
                    ValorDesconto = itemOrigem.ValorDesconto,
                    ValorAcrescimo = itemOrigem.ValorAcrescimo,
                    ValorDespesas = itemOrigem.ValorDespesas,
                    ValorFrete = itemOrigem.ValorFrete
                };

                if (movimento.NaturezaOperacao != null)
                    item.Movimentar(movimento.NaturezaOperacao, itensEstoque?.FirstOrDefault(x => x.Produto?.Id == item.Produto?.Id));

                item.CalcularTotalItem();
                movimento.Itens.Add(item);
            }

            if (importarPagamento && movimentoOrigem.Pagamento != null)
                movimento.Pagamento = movimentoOrigem.Pagamento.Importar();

            movimento.Referenciados ??= [];
            movimento.Referenciados.Add(movimentoOrigem);
            movimento.CalcularTotais();
        }

        /// <summary>
        /// Creates the item's stock movement when the nature moves stock and a stock item is
        /// given; otherwise the item has none.
        /// </summary>
        public static void Movimentar(this ItemMovimentoDTO item, NaturezaOperacaoDTO? natureza, ItemEstoqueDTO? itemEstoque = null)
        {
            if (natureza?.MovimentaEstoque != true || itemEstoque == null)
            {
                item.MovimentoEstoque = null;
                return;
            }

            item.MovimentoEstoque = new MovimentoEstoqueDTO
            {
                ItemEstoque = itemEstoque,
                Natureza = natureza.NaturezaMovimento ?? NaturezaMovimento.Saida,
                Quantidade = item.QuantidadeConvertida != 0m ? item.QuantidadeConvertida : item.Quantidade,
                DataMovimento = DateTime.Now
            };
        }

        /// <summary>
        /// Checks that the item carries the data an NF-e line needs. Every missing piece is one
        /// line of the error description.
        /// </summary>
        public static Result<bool> ValidateFiscal(this ItemMovimentoDTO item)
        {
            List<string> erros = [];
            ItemMovimentoFiscalDTO? fiscal = item.ItemMovimentoFiscal;

            if (fiscal == null)
                erros.Add("Dados fiscais do item não informados");
            else
            {
                if (string.IsNullOrWhiteSpace(fiscal.Cfop?.CodigoCfop))
                    erros.Add("CFOP não informado");
                if (string.IsNullOrWhiteSpace(fiscal.Ncm?.CodigoNcm))
                    erros.Add("NCM não informado");
                if (fiscal.Icms == null)
                    erros.Add("ICMS não informado");
                if (fiscal.Pis == null || fiscal.Cofins == null)
                    erros.Add("PIS/COFINS não informado");
            }

            return erros.Count == 0 ? true : Result<bool>.Fail(44, string.Join("\n", erros));
        }

        /// <summary>
        /// Sets the document model and the NF-e data the nature and the NF-e settings decide. An
        /// emission type not yet chosen is normal (the NF-e settings hold none), and an NFC-e not yet
        /// marked goes to a final consumer, as its layout requires.
        /// </summary>
        public static void ConfigurarFiscal(this MovimentoFiscalDTO movimentoFiscal, NaturezaOperacaoDTO? natureza, ConfiguracaoNfeDTO? configuracaoNfe, EmpresaDTO? empresa, PessoaDTO? destinatario)
        {
            if (natureza == null)
                return;

            movimentoFiscal.ModeloDocumentoFiscal = natureza.ModeloDocumentoFiscal ?? ModeloDocumentoFiscal.NFe;
            movimentoFiscal.Nfe ??= new NfeDTO();
            movimentoFiscal.Transporte ??= new TransporteDTO { ModalidadeFrete = ModalidadeFrete.SemTransporte };

            NfeDTO nfe = movimentoFiscal.Nfe;
            nfe.FinalidadeEmissaoNfe = natureza.FinalidadeEmissaoNfe;
            nfe.IndicadorPresencaComprador = natureza.IndicadorPresencaComprador;
            nfe.RegimeTributario = empresa?.CodigoRegimeTributario;
            if (nfe.TipoEmissaoNfe == 0)
                nfe.TipoEmissaoNfe = TipoEmissaoNfe.Normal;
            if (movimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
                nfe.OperacaoConsumidor ??= OperacaoConsumidor.ConsumidorFinal;
            nfe.IdentificadorLocalDestinoOperacao =
                string.IsNullOrWhiteSpace(destinatario?.Endereco?.UF) || destinatario.Endereco.UF == empresa?.Endereco?.UF
                    ? IdentificadorLocalDestinoOperacao.DentroDoEstado
                    : IdentificadorLocalDestinoOperacao.ForaDoEstado;

            if (configuracaoNfe != null)
            {
                nfe.IdentificacaoAmbiente = configuracaoNfe.IdentificacaoAmbiente;
                nfe.ProcessoEmissaoNfe = configuracaoNfe.ProcessoEmissaoNfe;
                nfe.FormatoImpressaoDanfe = movimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe
                    ? configuracaoNfe.FormatoImpressaoNfce
                    : configuracaoNfe.FormatoImpressaoDanfe;
            }
        }
    }
}
