/*
 * Adds nullable OperacaoComTitulo, OperacaoFinanceiraCom and TipoLancamento filters to the base
 * SearchInfo.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchTipoLancamentoFinanceiroInfo : SearchInfo
    {
        public bool? OperacaoComTitulo { get; set; }
        public OperacaoFinanceiraCom? OperacaoFinanceiraCom { get; set; }
        public TipoLancamento? TipoLancamento { get; set; }
    }
}
