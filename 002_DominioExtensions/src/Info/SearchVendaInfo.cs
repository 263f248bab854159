/*
 * Adds an Orcamento flag, a date range, and client, NaturezaOperacao, NaturezaServico, caixa and
 * PDV ids to SearchInfo. It also adds a numeric code and a TipoVendaPdv.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchVendaInfo : SearchInfo
    {
        public bool? Orcamento { get; set; }
        public DateTime? DataFinal { get; set; }
        public DateTime? DataInicio { get; set; }
        public Guid? IdCliente { get; set; }
        public Guid? IdNaturezaOperacao { get; set; }
        public Guid? IdNaturezaServico { get; set; }
        public long? Codigo { get; set; }
        public Guid? IdCaixa { get; set; }
        public Guid? IdPdv { get; set; }
        public TipoVendaPdv? TipoVenda { get; set; }
    }
}
