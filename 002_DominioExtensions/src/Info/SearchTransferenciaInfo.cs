/*
 * Adds Cancelados and DeFilial flags, a date range, and origin and destination ids for both
 * Carteira and Conta to SearchInfo.
 */
namespace Dominio.Info
{
    public class SearchTransferenciaInfo : SearchInfo
    {
        public bool? Cancelados { get; set; }
        public bool? DeFilial { get; set; }
        public DateTime? DataFinal { get; set; }
        public DateTime? DataInicio { get; set; }
        public Guid? CarteiraDestino { get; set; }
        public Guid? CarteiraOrigem { get; set; }
        public Guid? ContaDestino { get; set; }
        public Guid? ContaOrigem { get; set; }
    }
}
