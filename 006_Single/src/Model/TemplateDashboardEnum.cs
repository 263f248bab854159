/*
 * Servico's Description attribute carries its accented display text; the other two have none.
 */
using System.ComponentModel;

namespace Single.Model
{
    public enum TemplateDashboardEnum
    {
        Financeiro,
        Movimento,
        [Description("Serviço")]
        Servico
    }
}
