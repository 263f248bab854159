/*
 * A Pix charge: key, type, amount, the Pix code text and the QR code as raw bytes.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class PixDTO : EntityDTO
    {
        public byte[] QrCode { get; set; }
        public decimal Valor { get; set; }
        public string Chave { get; set; }
        public string PixCode { get; set; }
        public TipoPix TipoPix { get; set; }
    }
}
