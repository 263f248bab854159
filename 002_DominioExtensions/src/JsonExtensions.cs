using System.Text.Json;

namespace Dominio.Extensions
{
    public static class JsonExtensions
    {
        /// <summary>
        /// The object as JSON, for filters and attachment lists stored as text.
        /// </summary>
        public static string ToJson(this object obj) => JsonSerializer.Serialize(obj, obj.GetType());
    }
}
