/*
 * One registered event on an NF-e, with fields named as in the returned message: environment, key,
 * event type and text, recipient documents and email, agency, status, registration time, protocol,
 * sequence and application version. Numbers that may be absent are nullable.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class RetornoEventoNfeDTO : EntityDTO
    {
        public IdentificacaoAmbiente tpAmb { get; set; }
        public string chNFe { get; set; }
        public TipoEventoNfe? tpEvento { get; set; }
        public string CNPJDest { get; set; }
        public string CPFDest { get; set; }
        public string cOrgao { get; set; }
        public int? cStat { get; set; }
        public DateTime? dhRegEvento { get; set; }
        public string emailDest { get; set; }
        public string nProt { get; set; }
        public int? nSeqEvento { get; set; }
        public string verAplic { get; set; }
        public string xEvento { get; set; }
        public string xMotivo { get; set; }
    }
}
