/*
 * Checks how a title is split into instalments. The split follows the payment form's count and
 * interval, or, for a corporate card, the statement's dates. The helper title is issued on
 * 2024-01-01, with the first instalment 5 days later and 30 days between instalments, so the
 * expected dates below come from that base. GerarParcelas returns the list and also stores it on
 * the title.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;

namespace Dominio.Tests
{
    public class TituloExtensionsTests
    {
        /// <summary>
        /// The condition defaults to APrazo; cash payment has to be asked for explicitly.
        /// </summary>
        private static TituloDTO Titulo(decimal valor, int parcelas, CondicaoPagamento condicao = CondicaoPagamento.APrazo) => new()
        {
            Valor = valor,
            DataEmissao = new DateTime(2024, 1, 1),
            FormaPagamento = new FormaPagamentoDTO { Parcelas = parcelas, CondicaoPagamento = condicao, DiasPrimeiraParcela = 5, IntervaloDias = 30 }
        };

        [Fact]
        public void EvenSplitGivesRemainderToLastAndMovesDueDatesToValidDays()
        {
            TituloDTO titulo = Titulo(100m, 3);

            List<ItemTituloDTO> itens = titulo.GerarParcelas();

            // 100 / 3 rounds to 33.33 twice, and the last instalment takes 100 − 66.66 = 33.34.
            Assert.Equal([33.33m, 33.33m, 33.34m], itens.Select(x => x.Valor));
            Assert.Equal([1, 2, 3], itens.Select(x => x.Parcela));
            // 2024-01-06 is a Saturday, so the first falls on Monday the 8th, and the next ones
            // count 30 days from that adjusted date.
            Assert.Equal([new DateTime(2024, 1, 8), new DateTime(2024, 2, 7), new DateTime(2024, 3, 8)], itens.Select(x => x.DataVencimento!.Value));
            Assert.Same(itens, titulo.ItemTitulos);
        }

        [Fact]
        public void CustomInstalmentsAreUsedOnlyWhenTheirCountMatches()
        {
            var vencimento = new DateTime(2024, 5, 10);
            List<ParcelaDTO> duas = [new() { Parcela = 1, Valor = 70m, DataVencimento = vencimento, Referencia = "A" }, new() { Parcela = 2, Valor = 30m }];

            // Two custom instalments for a two-instalment form are used as given, keeping value,
            // due date and reference.
            List<ItemTituloDTO> customizadas = Titulo(100m, 2).GerarParcelas(duas);
            // One custom instalment against two expected does not match, so the 100 is split
            // evenly instead.
            List<ItemTituloDTO> calculadas = Titulo(100m, 2).GerarParcelas(duas.Take(1).ToList());
            // Numbers 1 and 3 for two instalments: the second is missing and takes the remainder.
            List<ItemTituloDTO> faltando = Titulo(100m, 2).GerarParcelas([duas[0], new() { Parcela = 3, Valor = 30m }]);

            Assert.Equal([70m, 30m], customizadas.Select(x => x.Valor));
            Assert.Equal(vencimento, customizadas[0].DataVencimento);
            Assert.Equal("A", customizadas[0].Referencia);
            Assert.Equal([50m, 50m], calculadas.Select(x => x.Valor));
            Assert.Equal([70m, 30m], faltando.Select(x => x.Valor));
            // The filled-in second instalment gets no due date of its own.
            Assert.Null(faltando[1].DataVencimento);
        }

        [Fact]
        public void ZeroInstalmentsGiveOneOnlyForCashPayment()
        {
            // Cash payment with zero instalments still yields one instalment for the whole 80. A
            // deferred form with zero instalments, or a title with no payment form, yields none.
            List<ItemTituloDTO> aVista = Titulo(80m, 0, CondicaoPagamento.AVista).GerarParcelas();

            Assert.Equal(80m, Assert.Single(aVista).Valor);
            Assert.Empty(Titulo(80m, 0).GerarParcelas());
            Assert.Empty(new TituloDTO { Valor = 80m }.GerarParcelas());
        }

        [Fact]
        public void CorporateCardInstalmentsEachTakeTheValueAndMatchTheStatementDate()
        {
            var fatura = new FaturaCartaoCorporativoDTO
            {
                VencimentoFatura = new DateTime(2024, 1, 15),
                Cartao = new CartaoCorporativoDTO { DiaFechamento = 10, DiaVencimento = 15 }
            };
            TituloDTO titulo = Titulo(200m, 2);
            titulo.DataEmissao = new DateTime(2024, 1, 5);

            // The 40 passed in is each instalment's value, not 200 split in two. Issued on 5
            // January, before closing day 10, the first instalment falls on the 15 January
            // statement and the next one a month later.
            List<ItemTituloDTO> itens = titulo.GerarParcelasCartaoCorporativo(fatura, 40m);
            List<ItemTituloDTO> unica = Titulo(200m, 1).GerarParcelasCartaoCorporativo(fatura, 40m);

            Assert.Equal([40m, 40m], itens.Select(x => x.Valor));
            Assert.Equal([new DateTime(2024, 1, 15), new DateTime(2024, 2, 15)], itens.Select(x => x.DataVencimento!.Value));
            Assert.Equal(fatura.VencimentoFatura, Assert.Single(unica).DataVencimento);

            // A due day of 31 falls on the last day of a shorter month.
            fatura = new FaturaCartaoCorporativoDTO
            {
                VencimentoFatura = new DateTime(2024, 4, 30),
                Cartao = new CartaoCorporativoDTO { DiaFechamento = 10, DiaVencimento = 31 }
            };
            titulo = Titulo(200m, 2);
            titulo.DataEmissao = new DateTime(2024, 4, 5);

            // Asked for day 31, the April instalment lands on the 30th, the last day of that
            // month.
            Assert.Equal(new DateTime(2024, 4, 30), titulo.GerarParcelasCartaoCorporativo(fatura, 40m)[0].DataVencimento);
        }

        [Fact]
        public void CorporateCardSplitOutsideTheStatementDateIsRejected()
        {
            var fatura = new FaturaCartaoCorporativoDTO
            {
                VencimentoFatura = new DateTime(2024, 6, 15),
                Cartao = new CartaoCorporativoDTO { DiaFechamento = 10, DiaVencimento = 15 }
            };
            TituloDTO titulo = Titulo(200m, 2);
            titulo.DataEmissao = new DateTime(2024, 1, 5);

            // Issued in January, the first instalment cannot match a statement due in June, so the
            // split is refused with an exception.
            Exception erro = Assert.Throws<Exception>(() => titulo.GerarParcelasCartaoCorporativo(fatura, 40m));

            Assert.Contains("vencimento da Fatura", erro.Message);
            // The failure leaves ItemTitulos unset rather than half filled.
            Assert.Null(titulo.ItemTitulos);
        }
    }
}
