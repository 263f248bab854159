/*
 * Answer to voiding an unused range of NF-e numbers, with fields named as in the returned message:
 * state, model, CNPJ, year, series, start and end numbers, status, reason, protocol, receipt time
 * and environment. MovimentoId links it to a movement, and every number is nullable.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class RetornoInutilizacaoNfeDTO : EntityDTO
    {
        public Guid MovimentoId { get; set; }
        public int? cUF { get; set; }
        public ModeloDocumentoFiscal? mod { get; set; }
        public string CNPJ { get; set; }
        public string IdStr { get; set; }
        public int? ano { get; set; }
        public int? cStat { get; set; }
        public DateTime? dhRecbto { get; set; }
        public int? nFFin { get; set; }
        public int? nFIni { get; set; }
        public string nProt { get; set; }
        public int? serie { get; set; }
        public IdentificacaoAmbiente? tpAmb { get; set; }
        public string verAplic { get; set; }
        public string xMotivo { get; set; }
    }
}
