/*
 * An entity with no fields of its own beyond EntityDTO's.
 */
namespace Dominio.DTO
{
    public class ItemPagamentoVendaDTO : EntityDTO
    {

    }
}
