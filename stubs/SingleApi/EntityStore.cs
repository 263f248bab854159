// Stand-in for the Single API server: the in-memory store of every entity, kept as JSON objects
// in sets named after the route (clientes, produtos, titulo, ...), with the generic operations
// every controller of ApiClient uses (save, get, search, navigate, delete).
using System.Text.Json.Nodes;

namespace SingleApi
{
    /// <summary>An error answered as problem details with this status.</summary>
    public class ApiException(int status, string message) : Exception(message)
    {
        public int Status { get; } = status;
    }

    public class EntityStore
    {
        /// <summary>One stored entity and the company that was current when it was saved.</summary>
        public record Entry(JsonObject Data, Guid? Empresa);

        private readonly Dictionary<string, List<Entry>> _sets = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>The sets of people, read together under "pessoas".</summary>
        public static readonly string[] Pessoas = ["clientes", "fornecedores", "funcionarios", "socios", "empresas", "administradora"];

        public List<Entry> Entries(string set)
        {
            if (!_sets.TryGetValue(set, out var list))
                _sets[set] = list = [];
            return list;
        }

        public IEnumerable<JsonObject> Read(string set) => set.Equals("pessoas", StringComparison.OrdinalIgnoreCase)
            ? Pessoas.SelectMany(Read)
            : Entries(set).Select(e => e.Data);

        public JsonObject? Find(string set, Guid id) => Read(set).FirstOrDefault(o => J.Id(o) == id);

        public JsonObject Get(string set, Guid id) => Find(set, id) ?? throw new ApiException(404, $"Registro {id} não encontrado");

        /// <summary>
        /// Inserts or updates by Id. A new entity gets an Id and the next Codigo of its set; an
        /// update keeps the properties the client did not send (password, links).
        /// </summary>
        public JsonObject Save(string set, JsonObject entity, Guid? empresa)
        {
            entity = (JsonObject)entity.DeepClone();
            var list = Entries(set);
            var id = J.Id(entity);
            if (id == Guid.Empty)
                entity["Id"] = (id = Guid.NewGuid()).ToString();
            var index = list.FindIndex(e => J.Id(e.Data) == id);
            if (index >= 0)
            {
                foreach (var (key, value) in list[index].Data)
                    if (!entity.ContainsKey(key))
                        entity[key] = value?.DeepClone();
                if ((J.Num(entity["Codigo"]) ?? 0) == 0)
                    entity["Codigo"] = list[index].Data["Codigo"]?.DeepClone();
                list[index] = list[index] with { Data = entity };
            }
            else
            {
                if ((J.Num(entity["Codigo"]) ?? 0) == 0)
                    entity["Codigo"] = list.Select(e => J.Num(e.Data["Codigo"]) ?? 0).DefaultIfEmpty(0).Max() + 1;
                entity["DataCadastro"] ??= DateTime.Now;
                list.Add(new Entry(entity, empresa));
            }
            return entity;
        }

        public bool Delete(string set, Guid id) => Entries(set).RemoveAll(e => J.Id(e.Data) == id) > 0
            ? true : throw new ApiException(404, $"Registro {id} não encontrado");

        /// <summary>
        /// One page of the items matching the info's search text (in any text of the entity or
        /// of the objects it holds, or its Codigo) and status, ordered by Codigo.
        /// </summary>
        public static JsonObject Search(IEnumerable<JsonObject> items, JsonNode? info)
        {
            var text = J.Str(info?["Search"]);
            var status = StatusFilter(J.Str(info?["Status"]));
            var found = items
                .Where(o => string.IsNullOrWhiteSpace(text) || J.Str(o["Codigo"]) == text.Trim() || J.Texts(o, 2).Any(t => t.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase)))
                .Where(o => status == null || (J.Str(o["Status"]) ?? "Ativo") == status)
                .OrderBy(o => J.Num(o["Codigo"]) ?? 0)
                .ToList();
            return Page(found, info);
        }

        /// <summary>Page (from 1) of Take items; Take 0 gives them all.</summary>
        public static JsonObject Page(List<JsonObject> found, JsonNode? info)
        {
            var take = (int)(J.Num(info?["Take"]) ?? 0);
            var page = (int)Math.Max(1, J.Num(info?["Page"]) ?? 1);
            var items = take > 0 ? found.Skip((page - 1) * take).Take(take) : found;
            return new JsonObject
            {
                ["Items"] = J.Array(items),
                ["PageCount"] = take > 0 ? (found.Count + take - 1) / take : 1,
                ["TotalCount"] = found.Count
            };
        }

        /// <summary>
        /// The program spells the status filter many ways: the spellings of "active" keep the
        /// active entities, those of "inactive" the inactive ones, the rest (Todos, AtivoInativo)
        /// keep all.
        /// </summary>
        private static string? StatusFilter(string? status) => status switch
        {
            null or "AtivoInativo" or "Todos" => null,
            _ when status.StartsWith("Inativ", StringComparison.OrdinalIgnoreCase) || status.StartsWith("Desativ", StringComparison.OrdinalIgnoreCase) => "Inativo",
            _ when status.Contains("ativ", StringComparison.OrdinalIgnoreCase) || status.StartsWith("Activ", StringComparison.OrdinalIgnoreCase)
                || status is "Habilitado" or "Liberado" or "Normal" => "Ativo",
            _ => null
        };

        /// <summary>
        /// The entity at, before or after Codigo (a missing Codigo stands after the last one),
        /// and whether there are entities before and after it.
        /// </summary>
        public JsonObject Navigate(string set, JsonNode? info)
        {
            var all = Read(set).OrderBy(o => J.Num(o["Codigo"]) ?? 0).ToList();
            var codigo = J.Num(info?["Codigo"]);
            var before = all.Where(o => codigo == null || J.Num(o["Codigo"]) < codigo);
            var entity = J.Str(info?["NavigationDirection"]) switch
            {
                "Anterior" => before.LastOrDefault(),
                "Proximo" => codigo == null ? null : all.FirstOrDefault(o => J.Num(o["Codigo"]) > codigo),
                _ => all.FirstOrDefault(o => codigo != null && J.Num(o["Codigo"]) == codigo)
            };
            var at = entity == null ? codigo : J.Num(entity["Codigo"]);
            return new JsonObject
            {
                ["Entity"] = entity?.DeepClone(),
                ["CanPrevious"] = all.Any(o => at == null || J.Num(o["Codigo"]) < at),
                ["CanNext"] = at != null && all.Any(o => J.Num(o["Codigo"]) > at)
            };
        }
    }
}
