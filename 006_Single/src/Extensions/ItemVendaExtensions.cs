/*
 * Converts stock items and products into sale lines (ItemVenda). It then turns those lines into
 * movement and service DTOs and validates their fiscal data. Filler rows are skipped when
 * spreading totals, converting and validating. RatearValores writes its shares both to each sale
 * line and to any linked movement. ToItemMovimento stores fiscal problems in the sale line's
 * Errors, and ValidateItensVendaFiscal reads those errors to decide its result.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Results;
using Single.Model;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Single.Extensions
{
    public static class ItemVendaExtensions
    {
        public static ItemVenda? ToItemVenda(this ItemEstoqueDTO itemEstoque)
        {
            // The selectable units come from the product's conversion factors. If there are none,
            // the list holds only UnidadeMedida.Outros, so it is never empty.
            return itemEstoque == null ? null : new ItemVenda
            {
                Produto = itemEstoque.Produto,
                ValorUnitario = itemEstoque.ValorUnitario,
                ItemEstoque = itemEstoque,
                UnidadeMedida = itemEstoque.UnidadeMedida,
                UnidadesMedida = itemEstoque.Produto?.FatoresConversao?.Select(x => x.UnidadeCom)?.ToList() is { Count: > 0 } unidades ? unidades : [UnidadeMedida.Outros],
            };
        }

        /// <summary>
        /// Null input gives an empty list, and null entries are dropped rather than mapped.
        /// </summary>
        public static List<ItemVenda> ToItemVenda(this List<ItemEstoqueDTO> itens)
        {
            if (itens == null)
            {
                return new List<ItemVenda>();
            }

            List<ItemVenda> itensVenda = new List<ItemVenda>();

            itens.ForEach(x =>
            {
                if (x != null)
                {
                    itensVenda.Add(x.ToItemVenda() ?? new ItemVenda());
                }                
            });

            return itensVenda;
        }

        /// <summary>
        /// Starts the line at the product's base price, with no stock item and no list of
        /// alternative units.
        /// </summary>
        public static ItemVenda? ToItemVenda(this ProdutoDTO produto)
        {
            return produto == null ? null : new ItemVenda
            {
                Produto = produto,
                ValorUnitario = produto.PrecoBase,
                UnidadeMedida = produto.UnidadeMedida,
            };
        }

        public static List<ItemVenda> ToItemVenda(this List<ProdutoDTO> itens)
        {
            if (itens == null)
            {
                return new List<ItemVenda>();
            }

            List<ItemVenda> itensVenda = new List<ItemVenda>();

            itens.ForEach(x =>
            {
                if (x != null)
                {
                    itensVenda.Add(x.ToItemVenda() ?? new ItemVenda());
                }
            });

            return itensVenda;
        }

        /// <summary>
        /// Spreads an order-level surcharge and discount across non-filler lines in proportion to
        /// each line's gross value (quantity × unit price). For example, with lines of 100 and 300
        /// and a discount of 40, the factor is 40/400 = 0.1, so the lines get 10 and 30. A zero
        /// gross total leaves everything unchanged.
        /// </summary>
        public static void RatearValores(this ICollection<ItemVenda> itens, decimal acrescimo, decimal desconto)
        {
            var itensVenda = itens.Where(x => !x.Filler).ToList();

            var valorTotal = itensVenda.Sum(x => x.ValorUnitario * x.Quantidade);

            if (valorTotal == 0)
            {
                return;
            }

            foreach (var item in itensVenda)
            {
                var valor = item.Quantidade * item.ValorUnitario;

                var percentualDesconto = desconto / valorTotal;
                var percentualAcrescimo = acrescimo / valorTotal;

                var valorDesconto = valor * percentualDesconto;
                var valorAcrescimo = valor * percentualAcrescimo;

                // When a movement item is linked, it gets the same shares and its total is
                // recalculated so the two stay in step.
                if (item.ItemMovimento != null)
                {
                    item.ItemMovimento.ValorAcrescimo = valorAcrescimo;
                    item.ItemMovimento.ValorDesconto = valorDesconto;
                    item.ItemMovimento.CalcularTotalItem();
                }

                item.Desconto = valorDesconto;
                item.Acrescimo = valorAcrescimo;
            }
        }

        /// <summary>
        /// Copies the sale line into a movement item and converts the quantity to the product's
        /// base unit. Movimentar is applied with the stock item. For fiscal operations, the
        /// product's fiscal setup is applied and validated, and any messages are written back to
        /// itemVenda.Errors.
        /// </summary>
        public static ItemMovimentoDTO ToItemMovimento(this ItemVenda itemVenda, NaturezaOperacaoDTO naturezaOperacao, CodigoRegimeTributario codigoRegime, bool operacaoInterestadual)
        {
            if (itemVenda == null)
            {
                return new ItemMovimentoDTO();
            }

            ItemMovimentoDTO itemMovimento = new ItemMovimentoDTO();

            itemMovimento.Produto = itemVenda.Produto;
            itemMovimento.ValorAcrescimo = itemVenda.Acrescimo;
            itemMovimento.ValorDesconto = itemVenda.Desconto;
            itemMovimento.ValorUnitario = itemVenda.ValorUnitario;
            itemMovimento.NItem = itemVenda.NItem;
            itemMovimento.Quantidade = itemVenda.Quantidade;
            itemMovimento.UnidadeMedida = itemVenda.UnidadeMedida;
            itemMovimento.QuantidadeConvertida = itemVenda.Produto.QuantidadeConvertida(itemVenda.UnidadeMedida, itemVenda.Quantidade);

            itemMovimento.Movimentar(naturezaOperacao, itemVenda.ItemEstoque);

            if (naturezaOperacao.OperacaoFiscal)
            {
                // Without a fiscal configuration, the method returns at once and CalcularTotalItem
                // is not reached.
                if (itemMovimento.Produto?.ConfiguracaoFiscal == null)
                {
                    itemVenda.Errors = ["Configuração fiscal do item não informada"];
                    return itemMovimento;
                }

                itemMovimento.SetItemMovimentoFiscal(itemMovimento.Produto.ConfiguracaoFiscal, naturezaOperacao, codigoRegime, operacaoInterestadual);

                Result<bool> result = itemMovimento.ValidateFiscal();

                if (!result.IsSuccess)
                {
                    // The validation description holds one message per line, so it is split into
                    // separate errors.
                    itemVenda.Errors = result.Error.Description.Split('\n').ToList();
                }
            }

            itemMovimento.CalcularTotalItem();

            return itemMovimento;
        }

        public static List<ItemMovimentoDTO> ToItensMovimento(this ObservableCollection<ItemVenda> itensVenda, NaturezaOperacaoDTO naturezaOperacao, CodigoRegimeTributario codigoRegime, bool operacaoInterestadual)
        {
            List<ItemMovimentoDTO> itensMovimento = [];

            foreach (ItemVenda itemVenda in itensVenda?.Where(x => !x.Filler) ?? [])
            {
                itensMovimento.Add(itemVenda.ToItemMovimento(naturezaOperacao, codigoRegime, operacaoInterestadual));
            }

            return itensMovimento;
        }

        public static ItemServicoDTO ToItemServico(this ItemVenda itemVenda)
        {
            if (itemVenda == null)
            {
                return new ItemServicoDTO();
            }

            ItemServicoDTO itemServico = new ItemServicoDTO();

            itemServico.Produto = itemVenda.Produto;
            itemServico.ValorAcrescimo = itemVenda.Acrescimo;
            itemServico.ValorDesconto = itemVenda.Desconto;
            itemServico.ValorUnitario = itemVenda.ValorUnitario;
            itemServico.Quantidade = itemVenda.Quantidade;

            return itemServico;
        }

        public static List<ItemServicoDTO> ToItensServico(this ObservableCollection<ItemVenda> itensVenda)
        {
            List<ItemServicoDTO> itensServico = [];

            // Only non-filler lines whose product is a service are included.
            foreach (ItemVenda itemVenda in itensVenda?.Where(x => !x.Filler && x.Produto.TipoProduto == TipoProduto.Servico) ?? [])
            {
                itensServico.Add(itemVenda.ToItemServico());
            }

            return itensServico;
        }

        /// <summary>
        /// Validates each non-filler line, then fails with code 44 if any line in the collection
        /// has errors. A null collection counts as success.
        /// </summary>
        public static Result<bool> ValidateItensVendaFiscal(this ObservableCollection<ItemVenda> itensVenda)
        {
            foreach (ItemVenda itemVenda in itensVenda?.Where(x => !x.Filler) ?? [])
            {
                itemVenda.ValidateItemVendaFiscal();
            }

            if (itensVenda == null || !itensVenda.Any(x => x.Errors?.Count > 0))
            {
                return true;
            }

            return Result<bool>.Fail(44, "Um ou mais produtos apresentam erro");
        }

        public static void ValidateItemVendaFiscal(this ItemVenda itemVenda)
        {
            if (itemVenda == null)
            {
                return;
            }

            // Only goods (Mercadorias) are checked. Their Errors list is replaced with the checks
            // for fiscal configuration, unit and NCM, so an empty list means the line passed.
            // Other product types keep whatever Errors they already had.
            if (itemVenda.Produto?.TipoProduto == TipoProduto.Mercadorias)
            {
                var errors = new List<string>();

                if (itemVenda.Produto?.ConfiguracaoFiscal == null)
                {
                    errors.Add("Configuração fiscal não informada");
                }

                if (itemVenda.UnidadeMedida == null)
                {
                    errors.Add("Unidade de medida não informada");
                }

                if (itemVenda.Produto?.Ncm == null)
                {
                    errors.Add("Ncm do produto não informado");
                }

                itemVenda.Errors = errors;
            }
        }
    }
}
