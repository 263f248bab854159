/*
 * A sale holding only its kind, which is Venda (0) until set.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class VendaDTO : EntityDTO
    {
        public TipoVendaPdv TipoVenda { get; set; }
    }
}
