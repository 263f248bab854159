/*
 * A fiscal document series with the last number it used.
 */
namespace Dominio.DTO
{
    public class SerieDocumentoFiscalDTO : EntityDTO
    {
        public int Serie { get; set; }
        public int UltimoNumero { get; set; }
    }
}
