/*
 * Answer to sending an RPS batch: batch number, protocol and receipt time.
 */
namespace Dominio.DTO
{
    public class RetornoEnvioLoteRpsDTO : EntityDTO
    {
        public DateTime? DataRecebimento { get; set; }
        public int NumeroLote { get; set; }
        public string Protocolo { get; set; }
    }
}
