/*
 * Checks the point-of-sale sale flow and the payment view model. Each test builds a fresh session
 * and sale through the Venda helper, and a fresh boxed product through Caixa12, so the PDV tests
 * share no objects. The tests cover how item totals take a shared discount, how the stock quantity
 * is converted into the product's own unit, when a payment can be saved, and the total of an item
 * without a movement.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Extensions;
using Single.Model;
using Single.Model.Enumerations;
using Single.Pdv;
using Single.Services;
using Single.ViewModel;

namespace Single.Tests
{
    public class PdvTests
    {
        // A product sold by the unit or in boxes of 12 (UnidadeMedida.Outros), with its stock item.
        private static ItemVenda Caixa12() => new ItemEstoqueDTO
        {
            ValorUnitario = 2m,
            UnidadeMedida = UnidadeMedida.Unidade,
            Produto = new ProdutoDTO { UnidadeMedida = UnidadeMedida.Unidade, FatoresConversao = [new FatorConversaoDTO { UnidadeCom = UnidadeMedida.Outros, Fator = 12m }] },
        }.ToItemVenda()!;

        /// <summary>
        /// Sets the PDV, whose sale nature moves stock outbound, on the session before PdvMovimento
        /// is built from it, then opens a sale of kind PdvVenda.Venda, so items can be added
        /// straight away.
        /// </summary>
        private static PdvMovimento Venda()
        {
            var session = new SessionService();
            session.SetPdv(new PdvDTO { ConfiguracaoPdv = new ConfiguracaoPdvDTO { NaturezaVenda = new NaturezaOperacaoDTO { MovimentaEstoque = true, NaturezaMovimento = NaturezaMovimento.Saida } } });
            var pdv = new PdvMovimento(session);
            pdv.AbrirVenda(PdvVenda.Venda);
            return pdv;
        }

        [Fact]
        public void Venda_TotalIsTheItemsLessTheSharedDiscount()
        {
            var pdv = Venda();
            pdv.AddItem(Caixa12(), 5, UnidadeMedida.Unidade);
            pdv.AddItem(new ProdutoDTO { PrecoBase = 30m }.ToItemVenda()!, 1, UnidadeMedida.Unidade);
            var itens = pdv.GetItems();

            // The items are 5 × 2 = 10 and 1 × 30 = 30, 40 in all, and the 4 is shared in
            // proportion to value: 10/40 × 4 = 1 and 30/40 × 4 = 3, giving 9 and 27. The sum
            // covers every entry, while the per-item check leaves out Filler entries.
            itens.RatearValores(0m, 4m);

            Assert.Equal(36m, itens.Sum(x => x.ValorTotal));
            Assert.Equal([10m - 1m, 30m - 3m], itens.Where(x => !x.Filler).Select(x => x.ItemMovimento!.ValorTotal));
        }

        [Fact]
        public void AddItem_MovesTheStockInTheProductsUnit()
        {
            var pdv = Venda();
            var item = Caixa12();
            int recalculos = 0;
            item.CalcularTotais = () => recalculos++;

            // Two boxes in UnidadeMedida.Outros with factor 12 move 2 × 12 = 24 in the product's
            // unit.
            pdv.AddItem(item, 2, UnidadeMedida.Outros);
            Assert.Equal(24m, item.ItemMovimento!.MovimentoEstoque!.Quantidade);

            // Changing the quantity redoes the stock quantity (3 × 12 = 36), while the value stays
            // per sale unit (3 × 2 = 6), and the callback count shows CalcularTotais ran twice
            // across the add and this change.
            item.Quantidade = 3;
            Assert.Equal(36m, item.ItemMovimento.MovimentoEstoque.Quantidade);
            Assert.Equal(6m, item.ValorTotal);
            Assert.Equal(2, recalculos);
        }

        [Fact]
        public void Pagamento_AnUnpaidSaleCannotBeSavedAfterAMovementsPayment()
        {
            // The payment view model is one instance for the whole program.
            var pagamento = new PagamentoViewModel(new SessionService());
            pagamento.SetMovimento(new MovimentoDTO());

            // The only item totals 10 and no payment is entered, so CanSave must be false even
            // though SetMovimento ran first.
            pagamento.SetItens([new ItemVenda { ValorUnitario = 10m, Quantidade = 1 }], false, null!);

            Assert.False(pagamento.CanSave());
        }

        [Fact]
        public void ItemSemMovimento_TotalAddsTheSurchargeLessTheDiscount()
        {
            // 3 × 10 = 30, plus the surcharge of 5, less the discount of 2, gives 33.
            var item = new ItemVenda { ValorUnitario = 10m, Quantidade = 3, Desconto = 2m, Acrescimo = 5m };

            Assert.Equal(33m, item.ValorTotal);
        }
    }
}
