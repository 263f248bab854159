/*
 * Holds a company id and a destination company id, both nullable.
 */
namespace Dominio.Info
{
    public class MutuoInfo
    {
        public Guid? IdEmpresa { get; set; }
        public Guid? IdEmpresaDestino { get; set; }
    }
}
