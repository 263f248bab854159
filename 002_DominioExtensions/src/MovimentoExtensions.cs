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
        /// and freight become the sums of its items.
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
        }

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
        /// Sets the document model and the NF-e data the nature and the NF-e settings decide.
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
