/*
 * A balance with its list of transfers, which starts null.
 */
namespace Dominio.DTO
{
    public class MutuoDTO : EntityDTO
    {
        public decimal Saldo { get; set; }
        public List<TransferenciaDTO> Transferencias { get; set; }
    }
}
