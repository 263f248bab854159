/*
 * Result of querying an RPS batch: its situation, if given, and message.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class RetornoConsultaLoteRpsDTO : EntityDTO
    {
        public SituacaoLoteRps? SituacaoLoteRps { get; set; }
        public string MensagemRetorno { get; set; }
    }
}
