/*
 * Groups ItemBaixaTituloDTO lines under one baixa, with an optional date and a cancelled flag.
 */
namespace Dominio.DTO
{
    public class BaixaTituloDTO : EntityDTO
    {
        public bool Cancelado { get; set; }
        public DateTime? DataBaixa { get; set; }
        public List<ItemBaixaTituloDTO> Itens { get; set; }
    }
}
