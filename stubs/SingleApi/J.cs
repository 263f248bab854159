// Stand-in for the Single API server: small helpers to read the JSON entities it stores.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SingleApi
{
    public static class J
    {
        /// <summary>The node at a dotted path ("Caixa.Id").</summary>
        public static JsonNode? At(JsonNode? node, string path)
        {
            foreach (var part in path.Split('.'))
                node = node is JsonObject o && o.TryGetPropertyValue(part, out var next) ? next : null;
            return node;
        }

        /// <summary>A value as text: strings as they are, numbers and booleans as JSON writes them.</summary>
        public static string? Str(JsonNode? node) => node is JsonValue v
            ? v.TryGetValue<string>(out var s) ? s : v.ToJsonString().Trim('"')
            : null;

        public static long? Num(JsonNode? node) => decimal.TryParse(Str(node), NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? (long)d : null;

        public static decimal Dec(JsonNode? node) => decimal.TryParse(Str(node), NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : 0;

        public static bool True(JsonNode? node) => Str(node) == "true";

        public static Guid Id(JsonNode? node) => Guid.TryParse(Str(node is JsonObject o ? o["Id"] : node), out var id) ? id : Guid.Empty;

        public static DateTime? Date(JsonNode? node) => DateTime.TryParse(Str(node), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : null;

        /// <summary>Whether the value at path equals value (texts compared without case).</summary>
        public static bool Is(JsonNode? node, string path, object? value) =>
            string.Equals(Str(At(node, path)), value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);

        /// <summary>Every text of the object and of the objects it holds, down to depth levels.</summary>
        public static IEnumerable<string> Texts(JsonNode? node, int depth) => node switch
        {
            JsonValue v when v.GetValueKind() == JsonValueKind.String => [Str(v)!],
            JsonObject o when depth >= 0 => o.SelectMany(p => Texts(p.Value, depth - 1)),
            _ => []
        };

        /// <summary>A new array of copies of the nodes (a node belongs to one parent only).</summary>
        public static JsonArray Array(IEnumerable<JsonNode?> nodes) => new(nodes.Select(n => n?.DeepClone()).ToArray());

        /// <summary>The items of the array property (created when missing).</summary>
        public static JsonArray List(JsonObject owner, string property)
        {
            if (owner[property] is not JsonArray list)
                owner[property] = list = [];
            return list;
        }

        /// <summary>The ids held by an array of ids.</summary>
        public static HashSet<Guid> Ids(JsonNode? node) => (node as JsonArray ?? []).Select(Id).ToHashSet();

        /// <summary>The objects held in an array property of each entity, with their owner.</summary>
        public static IEnumerable<(JsonObject Owner, JsonObject Item)> Nested(IEnumerable<JsonObject> owners, string property) =>
            owners.SelectMany(o => (o[property] as JsonArray ?? []).OfType<JsonObject>().Select(i => (o, i)));
    }
}
