/*
 * An instalment entry with cancel and ComBoleto flags and the id of its title.
 */
namespace Dominio.DTO
{
    public class ItemTituloFluxoDTO : EntityDTO
    {
        public bool Cancelado { get; set; }
        public bool ComBoleto { get; set; }
        public ItemTituloDTO ItemTitulo { get; set; }
        public Guid IdTitulo { get; set; }
    }
}
