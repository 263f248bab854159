/*
 * Keeps a service's money figures consistent between its items and the service as a whole.
 * Referenciar builds a service from an origin service by copying its items, importing its payment
 * and recording the origin. CalcularTotais rolls item and movement amounts up into the service.
 * RatearValores works the other way: it spreads service-level discount, surcharge and expenses
 * down onto the items and the movement, then calls CalcularTotais. Each item's own total comes
 * from CalcularTotalItem.
 */
using Dominio.DTO;

namespace Dominio.Extensions
{
    public static class ServicoExtensions
    {
        #region Métodos Públicos

        /// <summary>
        /// A client or employee is taken from the origin only when the target has none, so values
        /// already on the target win. Items are appended, not merged: calling this twice with the
        /// same origin doubles the items and adds the origin to Referenciados twice.
        /// </summary>
        public static void Referenciar(this ServicoDTO servico, ServicoDTO servicoOrigem)
        {
            if (servico == null || servicoOrigem == null)
                return;

            servico.Cliente ??= servicoOrigem.Cliente;
            servico.Funcionario ??= servicoOrigem.Funcionario;
            servico.Itens ??= [];

            foreach (ItemServicoDTO itemOrigem in servicoOrigem.Itens ?? [])
            {
                // Each origin item becomes a new object with its amounts copied, so later changes
                // to these items leave the origin's items alone; Produto is assigned as is.
                var novoItem = new ItemServicoDTO
                {
                    Produto = itemOrigem.Produto,
                    Quantidade = itemOrigem.Quantidade,
                    ValorUnitario = itemOrigem.ValorUnitario,
                    ValorAcrescimo = itemOrigem.ValorAcrescimo,
                    ValorDesconto = itemOrigem.ValorDesconto,
                    ValorDespesas = itemOrigem.ValorDespesas
                };

                novoItem.CalcularTotalItem();
                servico.Itens.Add(novoItem);
            }

            if (servicoOrigem.Pagamento != null)
            {
                // The target gets the imported payment, not the origin's own object. Titles are
                // generated per payment item only when the target's service nature carries a title
                // nature.
                PagamentoDTO pagamento = servicoOrigem.Pagamento.Importar();

                foreach (ItemPagamentoDTO itemPagamento in pagamento.Itens ?? [])
                {
                    if (servico.NaturezaServico?.NaturezaTitulo != null)
                        itemPagamento.GerarTitulo(
                            servico.Cliente,
                            servico.Empresa,
                            servico.NaturezaServico.NaturezaTitulo
                        );
                }

                servico.Pagamento = pagamento;
            }

            servico.Referenciados ??= [];
            servico.Referenciados.Add(servicoOrigem);
        }

        public static void CalcularTotais(this ServicoDTO servico)
        {
            // Item totals are refreshed first. The subtotal counts only item price times quantity,
            // while discount, surcharge and expenses add the movement's amounts. When Itens is
            // null the lifted sum is null, and the result is 0 with movement amounts included.
            foreach (ItemServicoDTO itemServico in servico.Itens ?? [])
                itemServico.CalcularTotalItem();

            servico.ValorDesconto =
                (servico.Itens?.Sum(x => x.ValorDesconto)
                + (servico.Movimento?.ValorDesconto ?? 0m)) ?? 0m;

            servico.ValorSubTotal =
                servico.Itens?.Sum(x => x.ValorUnitario * x.Quantidade) ?? 0m;

            servico.ValorAcrescimo =
                (servico.Itens?.Sum(x => x.ValorAcrescimo)
                + (servico.Movimento?.ValorAcrescimo ?? 0m)) ?? 0m;

            servico.ValorDespesas =
                (servico.Itens?.Sum(x => x.ValorDespesas)
                + (servico.Movimento?.ValorDespesas ?? 0m)) ?? 0m;
        }

        public static void CalcularTotalItem(this ItemServicoDTO itemServico)
        {
            // Example: 3 × 10 − 5 discount + 2 expenses + 1 surcharge = 28.
            itemServico.ValorTotal = itemServico.ValorUnitario * itemServico.Quantidade;
            itemServico.ValorTotal -= itemServico.ValorDesconto;
            itemServico.ValorTotal += itemServico.ValorDespesas;
            itemServico.ValorTotal += itemServico.ValorAcrescimo;
        }

        /// <summary>
        /// Surcharge and expenses are split evenly per item and rounded to cents. The discount is
        /// split in proportion to each line's value over service items plus movement items, and the
        /// movement takes the part the service items don't.
        /// </summary>
        public static void RatearValores(this ServicoDTO servico)
        {
            decimal valorTotalItensServico = servico.Itens?.Sum(x => x.ValorUnitario * x.Quantidade) ?? 0m;

            decimal valorTotalItensMovimento = servico.Movimento?.Itens?.Sum(x => x.ValorUnitario * x.Quantidade) ?? 0m;

            decimal valorTotal = valorTotalItensServico + valorTotalItensMovimento;

            decimal valorAcrescimo = 0m;
            decimal valorDespesas = 0m;

            servico.Itens ??= [];

            if (servico.Itens.Count > 0)
            {
                valorAcrescimo = Math.Round(servico.ValorAcrescimo / servico.Itens.Count, 2);
                valorDespesas = Math.Round(servico.ValorDespesas / servico.Itens.Count, 2);
            }

            foreach (ItemServicoDTO itemServico in servico.Itens)
            {
                decimal valoritemServico = itemServico.Quantidade * itemServico.ValorUnitario;
                // Example: items 2 × 50 and 1 × 100 plus movement items worth 200 give a base of
                // 400. A 40 discount is 0.1 of that, so each item gets 10 and the movement keeps
                // 20.
                decimal participacao = valorTotal != 0m ? (servico.ValorDesconto / valorTotal) : 0m;
                itemServico.ValorDesconto = valoritemServico * participacao;
                itemServico.ValorAcrescimo = valorAcrescimo;
                itemServico.ValorDespesas = valorDespesas;
            }

            decimal valorDescontoMovimento = 0m;
            if (servico.Movimento != null)
            {
                valorDescontoMovimento = servico.ValorDesconto - servico.Itens.Sum(x => x.ValorDesconto);
                servico.Movimento.ValorDesconto = valorDescontoMovimento;
                servico.Movimento.RatearValores();
            }

            ItemServicoDTO? ultimoItem = servico.Itens.LastOrDefault();

            if (ultimoItem != null)
            {
                // With a movement, its share was set as the remainder, so this check passes.
                // Without one, any leftover from the proportional split lands on the last item.
                if (servico.Itens.Sum(x => x.ValorDesconto) + valorDescontoMovimento != servico.ValorDesconto)
                {
                    decimal diferenca = servico.ValorDesconto - servico.Itens.Sum(x => x.ValorDesconto);
                    ultimoItem.ValorDesconto += diferenca;
                }

                // Even splits can lose cents: a surcharge of 10 over three items is 3.33 each,
                // summing to 9.99, so the last item becomes 3.34.
                if (servico.Itens.Sum(x => x.ValorAcrescimo) != servico.ValorAcrescimo)
                {
                    decimal diferenca = servico.ValorAcrescimo - servico.Itens.Sum(x => x.ValorAcrescimo);
                    ultimoItem.ValorAcrescimo += diferenca;
                }

                if (servico.Itens.Sum(x => x.ValorDespesas) != servico.ValorDespesas)
                {
                    decimal diferenca = servico.ValorDespesas - servico.Itens.Sum(x => x.ValorDespesas);
                    ultimoItem.ValorDespesas += diferenca;
                }
            }

            // Items are recomputed after these adjustments, and CalcularTotais then rebuilds the
            // service sums from the final item values.
            foreach (ItemServicoDTO itemServico in servico.Itens)
                itemServico.CalcularTotalItem();

            servico.CalcularTotais();
        }

        public static void Cancelar(this ServicoDTO servico)
        {
            servico.Cancelado = true;

            servico.Pagamento?.Cancelar();
        }

        #endregion
    }
}
