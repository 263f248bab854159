/*
 * An RPS number and series, both kept as text.
 */
namespace Dominio.DTO
{
    public class RpsDTO : EntityDTO
    {
        public string Numero { get; set; }
        public string Serie { get; set; }
    }
}
