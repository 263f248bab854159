/*
 * Names a ContratoCliente id and a month, with an UnificarCobranca flag.
 */
namespace Dominio.Info
{
    public class FaturaInfo
    {
        public bool UnificarCobranca { get; set; }
        public Guid? IdContratoCliente { get; set; }
        public DateTime? Mes { get; set; }
    }
}
