/*
 * A fatura with a date, a value and a NaoGerada flag, referencing a ServicoDTO and a
 * ContratoClienteDTO.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class FaturaDTO : EntityDTO
    {
        public bool NaoGerada { get; set; }
        public ServicoDTO Servico { get; set; }
        public ContratoClienteDTO ContratoCliente { get; set; }
        public DateTime? Data { get; set; }
        public decimal Valor { get; set; }
    }
}
