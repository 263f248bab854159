/*
 * Places one dashboard tile on a grid by position and span, with a Dragging flag.
 */
namespace Dominio.DTO
{
    public class ItemTemplateDashboardDTO : EntityDTO
    {
        public bool Dragging { get; set; }
        public int X { get; set; }
        public int XSpan { get; set; }
        public int Y { get; set; }
        public int YSpan { get; set; }
    }
}
