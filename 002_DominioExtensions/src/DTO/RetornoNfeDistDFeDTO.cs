/*
 * Answer to a document distribution query: the NF-e found, status, reason, reply time and the last
 * and maximum NSU as text.
 */
namespace Dominio.DTO
{
    public class RetornoNfeDistDFeDTO : EntityDTO
    {
        public List<ManifestacaoDestinatarioDTO> Nfes { get; set; }
        public string xMotivo { get; set; }
        public int? cStat { get; set; }
        public DateTime? dhResp { get; set; }
        public string maxNSU { get; set; }
        public string ultNSU { get; set; }
        public string verAplic { get; set; }
    }
}
