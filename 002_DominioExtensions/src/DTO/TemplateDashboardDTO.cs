/*
 * A dashboard template: its list of items and a period, which is HOJE (value 0) until set.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class TemplateDashboardDTO : EntityDTO
    {
        public List<ItemTemplateDashboardDTO> Itens { get; set; }
        public PeriodoDashboard Periodo { get; set; }
    }
}
