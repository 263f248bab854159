/*
 * Splits a title into instalments with due dates and values, stores them in the title's
 * ItemTitulos and returns them. GerarParcelas spreads the title value evenly over the payment
 * method's instalment count, or takes instalments supplied by the caller.
 * GerarParcelasCartaoCorporativo aligns instalments with a corporate card's invoice due dates. In
 * both, a zero count becomes one instalment when the condition is AVista; otherwise no instalments
 * are made.
 */
using Dominio.DTO;
using Dominio.Enumerations;

namespace Dominio.Extensions
{
    public static class TituloExtensions
    {
        public static List<ItemTituloDTO> GerarParcelas(this TituloDTO titulo, List<ParcelaDTO>? parcelas = null)
        {
            List<ItemTituloDTO> itensTitulo = [];

            if (titulo.FormaPagamento == null)
                return [];

            // Caller instalments are used only when their count matches the payment method's.
            // Otherwise they are ignored and dates and values are computed.
            var parcelasCustomizada = parcelas != null && parcelas.Count == titulo.FormaPagamento.Parcelas;
            try
            {
                DateTime dataBase = titulo.DataEmissao ?? DateTime.Now;
                int parcelasTotal = titulo.FormaPagamento.Parcelas;

                if (parcelasTotal == 0 && titulo.FormaPagamento.CondicaoPagamento == CondicaoPagamento.AVista)
                    parcelasTotal = 1;
                else if (parcelasTotal == 0)
                    return itensTitulo;

                // Example: 100 over 3 gives 33.33 each. The sum of 99.99 is corrected below, so
                // the last instalment becomes 33.34.
                decimal valorParcela = Math.Round(titulo.Valor / parcelasTotal, 2);

                for (int i = 1; i <= parcelasTotal; i++)
                {
                    ItemTituloDTO itemTitulo = new ItemTituloDTO { Parcela = i };

                    if (parcelasCustomizada)
                    {
                        // An instalment number missing from the caller's list leaves that item's
                        // date and value unset.
                        ParcelaDTO? parcela = parcelas?.FirstOrDefault(x => x.Parcela == i);
                        if (parcela != null)
                        {
                            itemTitulo.DataVencimento = parcela.DataVencimento;
                            itemTitulo.Valor = parcela.Valor;
                            itemTitulo.Referencia = parcela.Referencia;
                        }
                    }
                    else
                    {
                        if (i == 1)
                        {
                            // Each later date counts from the previous adjusted date, not from
                            // emission, so any shift made by GetNextValidDate carries forward.
                            dataBase = dataBase.AddDays(titulo.FormaPagamento.DiasPrimeiraParcela).GetNextValidDate();
                        }
                        else
                        {
                            dataBase = dataBase.AddDays(titulo.FormaPagamento.IntervaloDias)
                                               .GetNextValidDate();
                        }

                        itemTitulo.DataVencimento = dataBase;
                        itemTitulo.Valor = valorParcela;
                    }

                    itensTitulo.Add(itemTitulo);
                }

                // Any gap between the instalment sum and the title value, whether from rounding or
                // from caller values, goes to the last instalment.
                if (itensTitulo.Sum(x => x.Valor) != titulo.Valor)
                {
                    decimal diferenca = titulo.Valor - itensTitulo.Sum(x => x.Valor);
                    itensTitulo.Last().Valor += diferenca;
                }

                titulo.ItemTitulos = itensTitulo;
            }
            catch (Exception) { }

            // Errors are swallowed: the list built so far is returned, and ItemTitulos keeps its
            // previous value.
            return itensTitulo;
        }

        /// <summary>
        /// Every instalment carries the full valor passed in, not a share of it. FormaPagamento,
        /// DataEmissao, Cartao and VencimentoFatura must be set, because the null-forgiving
        /// accesses throw otherwise.
        /// </summary>
        public static List<ItemTituloDTO> GerarParcelasCartaoCorporativo(this TituloDTO titulo, FaturaCartaoCorporativoDTO fatura, decimal valor)
        {
            List<ItemTituloDTO> itensTitulo = [];
            int parcelasTotal;
            DateTime dataBase;
            try
            {
                parcelasTotal = titulo.FormaPagamento!.Parcelas;

                if (parcelasTotal == 0 && titulo.FormaPagamento.CondicaoPagamento == CondicaoPagamento.AVista)
                    parcelasTotal = 1;
                else if (parcelasTotal == 0)
                    return itensTitulo;

                // A single instalment falls due on the invoice due date itself.
                if (parcelasTotal == 1)
                {
                    titulo.ItemTitulos =
                    [
                        new() { DataVencimento = fatura.VencimentoFatura, Valor = valor, Parcela = 1 }
                    ];

                    return titulo.ItemTitulos;
                }

                dataBase = DateTime.Now;

                // Issued before the card's closing day, the first instalment falls due this month.
                // Otherwise it falls due next month. A due day beyond the month's length becomes the month's last day.
                if (titulo.DataEmissao!.Value.Day < fatura.Cartao!.DiaFechamento)
                {
                    dataBase = DateExtensions.DataNoMes(titulo.DataEmissao.Value.Year, titulo.DataEmissao.Value.Month, fatura.Cartao.DiaVencimento).GetNextValidDate(true);
                }
                else
                {
                    DateTime mesSeguinte = titulo.DataEmissao.Value.AddMonths(1);
                    dataBase = DateExtensions.DataNoMes(mesSeguinte.Year, mesSeguinte.Month, fatura.Cartao.DiaVencimento).GetNextValidDate(true);
                }

                for (int i = 1; i <= parcelasTotal; i++)
                {
                    ItemTituloDTO itemTitulo = new ItemTituloDTO { Parcela = i };

                    if (i != 1)
                        dataBase = dataBase.AddMonths(1).GetNextValidDate(true);

                    // An instalment in the invoice's month and year takes the invoice due date
                    // exactly, in place of the card's due day.
                    if (dataBase.Year == fatura.VencimentoFatura!.Value.Year && dataBase.Month == fatura.VencimentoFatura.Value.Month)
                        dataBase = fatura.VencimentoFatura!.Value;

                    itemTitulo.DataVencimento = dataBase;
                    itemTitulo.Valor = valor;

                    itensTitulo.Add(itemTitulo);
                }

                // The invoice due date must lie between the first and last instalment. If it
                // doesn't, the exception propagates and ItemTitulos is left untouched.
                if (itensTitulo.Last().DataVencimento!.Value.Date < fatura.VencimentoFatura!.Value.Date || itensTitulo.First().DataVencimento!.Value.Date > fatura.VencimentoFatura.Value.Date)
                    throw new Exception("Data de emissão e quantidade de parcelas não condizem com o vencimento da Fatura");

                titulo.ItemTitulos = itensTitulo;
            }
            catch (Exception) { throw; }

            return itensTitulo;
        }

        public static void Cancelar(this TituloDTO titulo)
        {
            titulo.Cancelado = true;
        }
    }
}
