using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ChartDTO : EntityDTO
    {
        public ChartCategory Category { get; set; }
        public string Title { get; set; }
        /// <summary>The chart's points in order: label and value.</summary>
        public List<KeyValuePair<string, decimal>> Points { get; set; }
    }
}
