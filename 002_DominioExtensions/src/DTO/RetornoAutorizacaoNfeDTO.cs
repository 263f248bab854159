/*
 * One authorization answer for an NF-e, with fields named as in the returned message: status, key,
 * reason, receipt time, digest, protocol, receipt and application version.
 */
namespace Dominio.DTO
{
    public class RetornoAutorizacaoNfeDTO : EntityDTO
    {
        public int? cStat { get; set; }
        public string chNFe { get; set; }
        public string xMotivo { get; set; }
        public DateTime? dhRecbto { get; set; }
        public string digVal { get; set; }
        public string nProt { get; set; }
        public string nRec { get; set; }
        public string verAplic { get; set; }
    }
}
