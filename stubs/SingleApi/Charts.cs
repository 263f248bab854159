// Stand-in for the Single API server: the dashboard's charts (GET templatedashboard/charts),
// computed from the titles and movements it holds each time they are asked for.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SingleApi
{
    public static class Charts
    {
        /// <summary>
        /// Instalments still open (value above what was paid) of titles not cancelled, summed by due
        /// month for receivables and for payables; and outgoing movements not cancelled of the last
        /// 30 days, summed by day.
        /// </summary>
        public static JsonArray Get(Call c)
        {
            var abertas = J.Nested(c.Store.Read("titulo").Where(t => !J.True(t["Cancelado"])), "ItemTitulos")
                .Where(x => J.Date(x.Item["DataVencimento"]) != null && J.Dec(x.Item["Valor"]) > J.Dec(x.Item["ValorPago"])).ToList();
            var vendas = c.Store.Read("movimento")
                .Where(m => J.Is(m, "NaturezaMovimento", "Saida") && !J.True(m["Cancelado"]) && Data(m) >= DateTime.Today.AddDays(-29));
            return
            [
                Chart("Financeiro", "Contas a receber em aberto", PorMes(abertas, "Receber")),
                Chart("Financeiro", "Contas a pagar em aberto", PorMes(abertas, "Pagar")),
                Chart("Movimento", "Vendas por dia", vendas.GroupBy(m => Data(m)!.Value).OrderBy(g => g.Key)
                    .Select(g => (g.Key.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), g.Sum(m => J.Dec(m["ValorTotal"]))))),
            ];
        }

        private static DateTime? Data(JsonObject movimento) => (J.Date(movimento["DataMovimento"]) ?? J.Date(movimento["DataEmissao"]))?.Date;

        private static IEnumerable<(string, decimal)> PorMes(List<(JsonObject Owner, JsonObject Item)> parcelas, string tipoTitulo) => parcelas
            .Where(x => J.Is(x.Owner, "Natureza.TipoTitulo", tipoTitulo))
            .Select(x => (Vencimento: J.Date(x.Item["DataVencimento"])!.Value, Aberto: J.Dec(x.Item["Valor"]) - J.Dec(x.Item["ValorPago"])))
            .GroupBy(x => new DateTime(x.Vencimento.Year, x.Vencimento.Month, 1))
            .OrderBy(g => g.Key)
            .Select(g => (g.Key.ToString("MM/yyyy", CultureInfo.InvariantCulture), g.Sum(x => x.Aberto)));

        private static JsonObject Chart(string category, string title, IEnumerable<(string Label, decimal Value)> points) => new()
        {
            ["Category"] = category,
            ["Title"] = title,
            ["Points"] = new JsonArray(points.Select(p => (JsonNode)new JsonObject { ["Key"] = p.Label, ["Value"] = p.Value }).ToArray())
        };
    }
}
