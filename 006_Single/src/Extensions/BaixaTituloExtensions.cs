/*
 * Turns payment input into a single BaixaTituloDTO, either from screen rows against known title
 * items or from parsed bank slip return details. Both paths stamp DataCadastro with the current
 * time and leave item creation to Dominio extension methods.
 */
using Dominio.DTO;
using Dominio.Extensions;
using Single.ModelView;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Single.Extensions
{
    public static class BaixaTituloExtensions
    {
        /// <summary>
        /// Each view row is passed in list order to GerarItensBaixaTitulo on the same baixa,
        /// sharing itensTitulo and the configuration; an empty list gives a baixa with no items
        /// added here.
        /// </summary>
        public static BaixaTituloDTO ToBaixaTitulo(this List<BaixaTituloView> baixaTituloViews, List<ItemTituloDTO> itensTitulo, DateTime? dataBaixa, ConfiguracaoFinanceiroDTO configuracaoFinanceiro)
        {
            BaixaTituloDTO baixa = new()
            {
                DataBaixa = dataBaixa,
                DataCadastro = DateTime.Now
            };

            foreach (BaixaTituloView itemView in baixaTituloViews)
            {
                baixa.GerarItensBaixaTitulo(itemView.TipoBaixa, itemView.Carteira, itemView.Conta, itemView.Valor, itensTitulo, configuracaoFinanceiro);
            }

            return baixa;
        }

        public static BaixaTituloDTO GerarBaixaTitulo(this List<DetalheRetornoBoletoDTO> list, ConfiguracaoFinanceiroDTO configuracaoFinanceiro)
        {
            // Returns null when no row has ValorPago above zero, so an empty or unpaid return
            // produces nothing to post.
            if (list.Count == 0 || !list.Any(x => x.ValorPago > 0))
            {
                return null;
            }

            BaixaTituloDTO baixa = new()
            {
                DataBaixa = list.Where(x => x.ValorPago > 0).Select(x => x.DataCredito).FirstOrDefault(),
                DataCadastro = DateTime.Now
            };

            // The date is the DataCredito of the first paid row; a missing value or 0001-01-01
            // (the DateTime default) falls back to now.
            if (!baixa.DataBaixa.HasValue || baixa.DataBaixa.Value.Date == new DateTime(1, 1, 1))
            {
                baixa.DataBaixa = DateTime.Now;
            }

            baixa.GerarItensBaixaTituloFromRetornoBoleto(list, configuracaoFinanceiro);
            return baixa;
        }
    }
}
