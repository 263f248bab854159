/*
 * Binds a ClienteDTO to a ContratoDTO with its own dates and due day, kept apart from the
 * contract's.
 */
namespace Dominio.DTO
{
    public class ContratoClienteDTO : EntityDTO
    {
        public ClienteDTO Cliente { get; set; }
        public ContratoDTO Contrato { get; set; }
        public DateTime? DataInicio { get; set; }
        public int DiaVencimento { get; set; }
        public DateTime? DataFinal { get; set; }
        public DateTime? Mes { get; set; }
    }
}
