/*
 * Adds CondicaoPagamento and Parcelas filters to the base SearchInfo.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchFormaPagamentoInfo : SearchInfo
    {
        public CondicaoPagamento? CondicaoPagamento { get; set; }
        public int? Parcelas { get; set; }
    }
}
