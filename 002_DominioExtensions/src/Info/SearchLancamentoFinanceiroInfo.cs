/*
 * Filter for financial-entry searches, adding date and value ranges, wallet, account, entry type,
 * origin and flags to SearchInfo's fields; SearchInfo.ToJson serializes the runtime type, so these
 * fields are kept.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchLancamentoFinanceiroInfo : SearchInfo
    {
        public bool? Avulsos { get; set; }
        public bool? Cancelados { get; set; }
        public bool? OcultarDeTitulo { get; set; }
        public DateTime? DataLancamentoFinal { get; set; }
        /// <summary>
        /// With DataLancamentoFinal above, bounds the entry date.
        /// </summary>
        public DateTime? DataLancamentoInicio { get; set; }
        public decimal? ValorMaximo { get; set; }
        public decimal? ValorMinimo { get; set; }
        public Guid? IdCarteira { get; set; }
        public Guid? IdConta { get; set; }
        public Guid? IdTipoLancamentoFinanceiro { get; set; }
        public long? Codigo { get; set; }
        public OperacaoFinanceiraCom? OperacaoFinanceiraCom { get; set; }
        public OrigemLancamentoFinanceiro? Origem { get; set; }
        public string Carteira { get; set; }
        public string Conta { get; set; }
        public TipoLancamento? TipoLancamento { get; set; }
        public List<DateTime?> Datas { get; set; }
    }
}
