using System.Text.Json;
using Dominio.Enumerations;

namespace Dominio.Info
{
    /// <summary>
    /// Plain search filter, and the base of the entity-specific ones.
    /// </summary>
    public class SearchInfo : ISearchInfo
    {
        public Guid? IdEmpresa { get; set; }
        public int Page { get; set; }
        public int Take { get; set; }
        public SearchEntityStatus? Status { get; set; }
        public string Search { get; set; }
        public OrderBy OrderBy { get; set; }

        /// <summary>
        /// Serializes the runtime type, so the fields of a derived filter are kept.
        /// </summary>
        public string ToJson() => JsonSerializer.Serialize(this, GetType());
    }
}
