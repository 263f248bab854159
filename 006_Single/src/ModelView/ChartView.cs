/*
 * Pairs a chart category with the list of charts shown for it.
 */
using Dominio.DTO;
using Dominio.Enumerations;

namespace Single.ModelView
{
    public class ChartView
    {
        // Category
        public ChartCategory Category { get; set; }

        // Charts
        public List<ChartDTO> Charts { get; set; }

    }
}
