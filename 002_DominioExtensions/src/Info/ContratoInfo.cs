/*
 * Groups one contract with its list of ContratoClienteDTO entries.
 */
using Dominio.DTO;

namespace Dominio.Info
{
    public class ContratoInfo
    {
        public ContratoDTO Contrato { get; set; }
        public List<ContratoClienteDTO> ContratosCliente { get; set; }
    }
}
