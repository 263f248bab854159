/*
 * Checks the service extensions on ServicoDTO and ItemServicoDTO: totals, apportioning,
 * referencing and cancelling. Each test builds its DTOs in memory, runs one extension and compares
 * the values that result. The expected numbers follow one rule throughout: an item total is
 * quantity times unit price, less the discount, plus expenses and surcharge. Service totals add
 * the movement's own values to the sums over the items. Each test builds its own objects, so no
 * state is shared between them.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;

namespace Dominio.Tests
{
    public class ServicoExtensionsTests
    {
        private static ItemServicoDTO Item(decimal quantidade, decimal valorUnitario) => new() { Quantidade = quantidade, ValorUnitario = valorUnitario };

        [Fact]
        public void ItemTotalAddsExpensesAndSurchargeAndTakesDiscount()
        {
            // 3 × 10 = 30, less the 2 discount, plus 1 expense and 0.5 surcharge, gives the 29.5
            // checked below.
            ItemServicoDTO item = Item(3m, 10m);
            item.ValorDesconto = 2m;
            item.ValorDespesas = 1m;
            item.ValorAcrescimo = 0.5m;

            item.CalcularTotalItem();

            Assert.Equal(29.5m, item.ValorTotal);
        }

        [Fact]
        public void TotalsAddTheMovementValuesToTheItemSums()
        {
            var servico = new ServicoDTO
            {
                Itens = [new() { Quantidade = 1m, ValorUnitario = 50m, ValorDesconto = 5m, ValorAcrescimo = 1m, ValorDespesas = 2m }, Item(2m, 10m)],
                Movimento = new MovimentoDTO { ValorDesconto = 3m, ValorAcrescimo = 4m, ValorDespesas = 6m }
            };

            servico.CalcularTotais();

            // The subtotal of 70 is 1 × 50 plus 2 × 10. The discount of 8 is the item's 5 plus the
            // movement's 3, the surcharge of 5 is 1 + 4, and the expenses of 8 are 2 + 6.
            Assert.Equal((70m, 8m, 5m, 8m), (servico.ValorSubTotal, servico.ValorDesconto, servico.ValorAcrescimo, servico.ValorDespesas));
            // The first item's own total is 50 − 5 + 1 + 2 = 48.
            Assert.Equal(48m, servico.Itens[0].ValorTotal);
        }

        [Fact]
        public void RatearValoresSharesDiscountByValueAndSurchargeEvenlyWithRemainderToLast()
        {
            var servico = new ServicoDTO
            {
                Itens = [Item(1m, 50m), Item(1m, 50m), Item(1m, 100m)],
                ValorDesconto = 20m,
                ValorAcrescimo = 10m,
                ValorDespesas = 1m
            };

            servico.RatearValores();

            // The 20 discount follows each item's share of the 200 total: 50/200, 50/200 and
            // 100/200.
            Assert.Equal([5m, 5m, 10m], servico.Itens.Select(x => x.ValorDesconto));
            // The 10 surcharge is split evenly into 3.33 each, and the last item takes what is
            // left so the parts still sum to 10. Expenses of 1 are split the same way.
            Assert.Equal([3.33m, 3.33m, 3.34m], servico.Itens.Select(x => x.ValorAcrescimo));
            Assert.Equal([0.33m, 0.33m, 0.34m], servico.Itens.Select(x => x.ValorDespesas));
            // Apportioning leaves the service-level values unchanged.
            Assert.Equal((20m, 10m, 1m), (servico.ValorDesconto, servico.ValorAcrescimo, servico.ValorDespesas));
            // The last item is recalculated after apportioning: 100 − 10 + 3.34 + 0.34 = 93.68.
            Assert.Equal(93.68m, servico.Itens[2].ValorTotal);
        }

        [Fact]
        public void RatearValoresGivesTheMovementItsShareOfTheDiscount()
        {
            var servico = new ServicoDTO
            {
                Itens = [Item(1m, 100m)],
                Movimento = new MovimentoDTO { Itens = [new() { Quantidade = 2m, ValorUnitario = 50m }] },
                ValorDesconto = 20m
            };

            servico.RatearValores();

            // The movement item (2 × 50 = 100) weighs as much as the service item (100), so each
            // side takes 10 of the 20. The movement then passes its 10 on to its only item.
            Assert.Equal(10m, servico.Itens[0].ValorDesconto);
            Assert.Equal(10m, servico.Movimento.ValorDesconto);
            Assert.Equal(10m, servico.Movimento.Itens[0].ValorDesconto);
            Assert.Equal(20m, servico.ValorDesconto);
        }

        [Fact]
        public void RatearValoresWithoutItemsLeavesNothingToShare()
        {
            var servico = new ServicoDTO { ValorAcrescimo = 10m, ValorDesconto = 5m };

            servico.RatearValores();

            // Itens is an empty list rather than null when it was never assigned. With nothing to
            // spread over, the service values are reset to zero.
            Assert.Empty(servico.Itens);
            Assert.Equal((0m, 0m), (servico.ValorAcrescimo, servico.ValorDesconto));
        }

        [Fact]
        public void ReferenciarCopiesItemsAndPaymentWithoutOverwritingTheClient()
        {
            var cliente = new ClienteDTO { Nome = "Atual" };
            var empresa = new EmpresaDTO { Nome = "Empresa" };
            ItemServicoDTO itemOrigem = Item(2m, 15m);
            var origem = new ServicoDTO
            {
                Cliente = new ClienteDTO { Nome = "Origem" },
                Funcionario = new FuncionarioDTO { Nome = "Func" },
                Itens = [itemOrigem],
                Pagamento = new PagamentoDTO { Itens = [new() { Valor = 30m, FormaPagamento = new FormaPagamentoDTO { Parcelas = 1, CondicaoPagamento = CondicaoPagamento.AVista } }] }
            };
            var servico = new ServicoDTO
            {
                Cliente = cliente,
                Empresa = empresa,
                NaturezaServico = new NaturezaServicoDTO { NaturezaTitulo = new NaturezaTituloDTO { TipoTitulo = TipoTitulo.Receber } }
            };

            servico.Referenciar(origem);
            // A null origin adds nothing, so Referenciados still holds only the first origin
            // afterwards.
            servico.Referenciar(null!);

            // The client already on the service is kept, while the employee is taken from the
            // origin as the same instance.
            Assert.Same(cliente, servico.Cliente);
            Assert.Same(origem.Funcionario, servico.Funcionario);
            ItemServicoDTO copia = Assert.Single(servico.Itens);
            // Items are copied into new objects and recalculated to 2 × 15 = 30.
            Assert.NotSame(itemOrigem, copia);
            Assert.Equal(30m, copia.ValorTotal);
            ItemPagamentoDTO pagamento = Assert.Single(servico.Pagamento.Itens);
            // Payment is copied into a new object. With a receivable title nature, its title is
            // built for the service's current client and carries the 30 as its single title item.
            Assert.NotSame(origem.Pagamento, servico.Pagamento);
            Assert.Equal("Atual", pagamento.Titulo.Destinatario.Nome);
            Assert.Equal(30m, Assert.Single(pagamento.Titulo.ItemTitulos).Valor);
            Assert.Same(origem, Assert.Single(servico.Referenciados));
        }

        [Fact]
        public void ReferenciarWithoutTitleNatureKeepsTheImportedTitles()
        {
            var titulo = new TituloDTO();
            var origem = new ServicoDTO { Pagamento = new PagamentoDTO { Itens = [new() { Valor = 10m, Titulo = titulo }] } };
            var servico = new ServicoDTO();

            servico.Referenciar(origem);

            // Without NaturezaServico no title is rebuilt, so the imported title instance stays on
            // the payment item.
            Assert.Same(titulo, Assert.Single(servico.Pagamento.Itens).Titulo);
        }

        [Fact]
        public void CancelarCancelsTheServiceAndItsPaymentTitles()
        {
            var titulo = new TituloDTO();
            var servico = new ServicoDTO { Pagamento = new PagamentoDTO { Itens = [new() { Titulo = titulo }] } };

            servico.Cancelar();

            // Cancelling reaches the titles on the payment items as well as the service itself.
            Assert.True(servico.Cancelado);
            Assert.True(titulo.Cancelado);
        }
    }
}
