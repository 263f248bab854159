/*
 * Holds a nullable id and a TipoVendaPdv value.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class VendaInfo
    {
        public Guid? Id { get; set; }
        public TipoVendaPdv TipoVenda { get; set; }
    }
}
