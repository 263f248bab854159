/*
 * A table with its number, status and current MovimentoMesa.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class MesaDTO : EntityDTO
    {
        public MovimentoMesaDTO MovimentoMesa { get; set; }
        public int Numero { get; set; }
        public StatusMesa StatusMesa { get; set; }
    }
}
