using Dominio.DTO;
using Dominio.Enumerations;

namespace Dominio.Extensions
{
    /// <summary>
    /// Settlement of instalments, their interest and fine, and cancelling of financial records.
    /// </summary>
    public static class FinanceiroExtensions
    {
        /// <summary>
        /// Overdue instalments get the fine (MoraTitulo % once) and interest (JurosTitulo % a
        /// month, counted by day) on the open value; APagar is the open value plus both. Example:
        /// 100.00 open, 2% fine, 3% a month, 10 days late gives Mora 2.00 and Juros 1.00.
        /// </summary>
        public static void CalcularJurosMora(this ItemTituloDTO itemTitulo)
        {
            decimal emAberto = itemTitulo.Valor - itemTitulo.ValorPago;
            int diasAtraso = itemTitulo.DataVencimento.HasValue ? (DateTime.Today - itemTitulo.DataVencimento.Value.Date).Days : 0;

            if (diasAtraso > 0 && emAberto > 0)
            {
                itemTitulo.Mora = Math.Round(emAberto * itemTitulo.MoraTitulo / 100m, 2);
                itemTitulo.Juros = Math.Round(emAberto * itemTitulo.JurosTitulo / 100m / 30m * diasAtraso, 2);
            }
            else
            {
                itemTitulo.Mora = 0m;
                itemTitulo.Juros = 0m;
            }

            itemTitulo.APagar = emAberto + (itemTitulo.Juros ?? 0m) + (itemTitulo.Mora ?? 0m);
        }

        /// <summary>
        /// Spreads the amount over the instalments in order, each taking up to what it has open.
        /// Each instalment gets one entry in the wallet or account; interest and fine paid get
        /// their own entries. Payables are entered as negative values.
        /// </summary>
        public static void GerarItensBaixaTitulo(this BaixaTituloDTO baixa, TipoBaixa tipoBaixa, CarteiraDTO? carteira, ContaBancariaDTO? conta, decimal valor, List<ItemTituloDTO> itensTitulo, ConfiguracaoFinanceiroDTO? configuracaoFinanceiro)
        {
            baixa.Itens ??= [];
            decimal restante = valor;
            bool emCarteira = tipoBaixa == TipoBaixa.CarteiraDigital;

            foreach (ItemTituloDTO itemTitulo in itensTitulo ?? [])
            {
                decimal pago = Math.Min(restante, itemTitulo.APagar);
                if (pago <= 0m)
                    continue;

                restante -= pago;
                NaturezaTituloDTO? natureza = itemTitulo.NaturezaTitulo;
                bool receber = natureza?.TipoTitulo == TipoTitulo.Receber;
                decimal encargos = Math.Min(pago, (itemTitulo.Juros ?? 0m) + (itemTitulo.Mora ?? 0m));
                decimal juros = Math.Min(encargos, itemTitulo.Juros ?? 0m);
                decimal mora = encargos - juros;

                void Lancar(decimal valorLancamento, TipoLancamentoFinanceiroDTO? tipo)
                {
                    if (valorLancamento <= 0m)
                        return;

                    baixa.Itens.Add(new ItemBaixaTituloDTO
                    {
                        ItemTitulo = itemTitulo,
                        LancamentoFinanceiro = new LancamentoFinanceiroDTO
                        {
                            Valor = receber ? valorLancamento : -valorLancamento,
                            Carteira = emCarteira ? carteira : null,
                            ContaBancaria = emCarteira ? null : conta,
                            DataLancamento = baixa.DataBaixa ?? DateTime.Now,
                            IdItemTitulo = itemTitulo.Id,
                            TipoLancamentoFinanceiro = tipo
                        }
                    });
                }

                Lancar(pago - encargos, emCarteira ? natureza?.TipoLancamentoFinanceiroCarteira : natureza?.TipoLancamentoFinanceiroBanco);
                Lancar(juros, natureza?.TipoLancamentoFinanceiroJuros
                    ?? (receber ? configuracaoFinanceiro?.TipoLancamentoFinanceiroJurosAReceber : configuracaoFinanceiro?.TipoLancamentoFinanceiroJurosAPagar));
                Lancar(mora, natureza?.TipoLancamentoFinanceiroMora
                    ?? (receber ? configuracaoFinanceiro?.TipoLancamentoFinanceiroMoraAReceber : configuracaoFinanceiro?.TipoLancamentoFinanceiroMoraAPagar));
            }
        }

        /// <summary>
        /// Settles each paid bank line against its boleto's instalment, in the boleto's account.
        /// Lines without a payment or a boleto are skipped.
        /// </summary>
        public static void GerarItensBaixaTituloFromRetornoBoleto(this BaixaTituloDTO baixa, List<DetalheRetornoBoletoDTO> detalhes, ConfiguracaoFinanceiroDTO? configuracaoFinanceiro)
        {
            foreach (DetalheRetornoBoletoDTO detalhe in detalhes ?? [])
            {
                ItemTituloDTO? itemTitulo = detalhe.Boleto?.ItemTitulo;
                if (detalhe.ValorPago <= 0m || itemTitulo == null)
                    continue;

                itemTitulo.APagar = Math.Max(itemTitulo.APagar, detalhe.ValorPago);
                baixa.GerarItensBaixaTitulo(TipoBaixa.ContaCorrente, null, detalhe.Boleto.ConfiguracaoBoleto?.ContaBancaria, detalhe.ValorPago, [itemTitulo], configuracaoFinanceiro);
            }
        }

        public static void Cancelar(this ItemBaixaTituloDTO itemBaixa)
        {
            itemBaixa.Cancelado = true;
            if (itemBaixa.LancamentoFinanceiro != null)
                itemBaixa.LancamentoFinanceiro.Cancelado = true;
        }

        public static void Cancelar(this TransferenciaDTO transferencia)
        {
            transferencia.Cancelado = true;
            if (transferencia.LancamentoFinanceiroOrigem != null)
                transferencia.LancamentoFinanceiroOrigem.Cancelado = true;
            if (transferencia.LancamentoFinanceiroDestino != null)
                transferencia.LancamentoFinanceiroDestino.Cancelado = true;
        }
    }
}
