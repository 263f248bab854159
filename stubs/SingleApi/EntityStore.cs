// Stand-in for the Single API server: the in-memory store of every entity, kept as JSON objects
// in sets named after the route (clientes, produtos, titulo, ...), with the generic operations
// every controller of ApiClient uses (save, get, search, navigate, delete).
using System.Text.Json;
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
        /// Inserts or updates by Id. A new entity gets an Id and the next Codigo of its set (of all
        /// the people, for a person), and so does each record of its lists that has no Id; an
        /// update keeps the properties the client did not send (password, links).
        /// </summary>
        public JsonObject Save(string set, JsonObject entity, Guid? empresa)
        {
            entity = (JsonObject)entity.DeepClone();
            var list = Entries(set);
            var id = J.Id(entity);
            if (id == Guid.Empty)
                entity["Id"] = (id = Guid.NewGuid()).ToString();
            NewIds(entity);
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
                    entity["Codigo"] = (Pessoas.Contains(set, StringComparer.OrdinalIgnoreCase) ? Read("pessoas") : list.Select(e => e.Data))
                        .Select(o => J.Num(o["Codigo"]) ?? 0).DefaultIfEmpty(0).Max() + 1;
                entity["DataCadastro"] ??= DateTime.Now;
                list.Add(new Entry(entity, empresa));
            }
            return entity;
        }

        /// <summary>Every record held in a list of the entity (at any depth) that has no Id gets a new one.</summary>
        private static void NewIds(JsonNode? node)
        {
            foreach (var child in node is JsonObject o ? o.Select(p => p.Value) : node as JsonArray ?? [])
            {
                if (node is JsonArray && child is JsonObject item && J.Id(item) == Guid.Empty)
                    item["Id"] = Guid.NewGuid().ToString();
                NewIds(child);
            }
        }

        public bool Delete(string set, Guid id) => Entries(set).RemoveAll(e => J.Id(e.Data) == id) > 0
            ? true : throw new ApiException(404, $"Registro {id} não encontrado");

        /// <summary>One page of the items that Filter keeps, in its order.</summary>
        public static JsonObject Search(IEnumerable<JsonObject> items, JsonNode? info) => Page(Filter(items, info), info);

        private static readonly string[] NotFilters = ["Page", "Take", "Status", "Search", "OrderBy", "IdEmpresa"];

        /// <summary>
        /// The items matching the info's search text (in any text of the entity or of the objects
        /// it holds, or its Codigo), its status and each other non-empty field of the info that the
        /// items have (see Field): equal values, or for a pair XInicio/XFinal the dates X between
        /// them ("Todos" and "Ambos" keep all). Ordered as OrderBy says, then by Codigo.
        /// </summary>
        public static List<JsonObject> Filter(IEnumerable<JsonObject> items, JsonNode? info)
        {
            var text = J.Str(info?["Search"]);
            var status = StatusFilter(J.Str(info?["Status"]));
            var found = items
                .Where(o => string.IsNullOrWhiteSpace(text) || J.Str(o["Codigo"]) == text.Trim() || J.Texts(o, 2).Any(t => t.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase)))
                .Where(o => status == null || (J.Str(o["Status"]) ?? "Ativo") == status)
                .ToList();
            foreach (var (key, value) in info as JsonObject ?? [])
            {
                if (NotFilters.Contains(key) || value is not JsonValue || string.IsNullOrWhiteSpace(J.Str(value)) || J.Str(value) is "Todos" or "Ambos" || J.Str(value) == Guid.Empty.ToString())
                    continue;
                var range = key.EndsWith("Inicio") ? key[..^6] : key.EndsWith("Final") ? key[..^5] : null;
                Func<JsonNode?, bool> keep = range == null ? v => Same(v, value)
                    : key.EndsWith("Inicio") ? v => J.Date(v)?.Date >= J.Date(value)?.Date : v => J.Date(v)?.Date <= J.Date(value)?.Date;
                // A record's Id sent under its own name (EmitenteDestinatario) is read as IdX first.
                var asId = range == null && !key.StartsWith("Id") && Guid.TryParse(J.Str(value), out _);
                var fields = found.Select(o => (Item: o, Found: asId && Field(o, "Id" + key, 2, out var v) || Field(o, range ?? key, 2, out v), Value: v)).ToList();
                if (fields.Any(f => f.Found))
                    found = fields.Where(f => f.Found && keep(f.Value)).Select(f => f.Item).ToList();
            }
            var (order, descending) = J.Str(info?["OrderBy"]) switch
            {
                "Nome" or "Alfabetica" => ("Nome", false),
                "Data" => ("Data", false),
                "DataEmissao" => ("DataEmissao", false),
                "VencimentoDesc" => ("DataVencimento", true),
                "OrderTituloFluxo" => ("DataVencimento", false),
                "QuantidadeCrescente" => ("Quantidade", false),
                "Chave" => ("Chave", false),
                "Desc" or "DESC" or "Descending" or "DescendingIncremental" => ("Codigo", true),
                _ => ("Codigo", false)
            };
            Func<JsonObject, (decimal?, string?)> sortKey = o => Field(o, order, order == "Nome" ? 0 : 2, out var v) || order == "Nome" && Field(o, "Descricao", 0, out v)
                ? (v?.GetValueKind() == JsonValueKind.Number ? J.Dec(v) : null, J.Str(v)?.ToUpperInvariant()) : (null, null);
            var sorted = descending ? found.OrderByDescending(sortKey) : found.OrderBy(sortKey);
            return sorted.ThenBy(o => J.Num(o["Codigo"]) ?? 0).ToList();
        }

        /// <summary>
        /// The value of a field of the object by name (without case): its own property, or for
        /// IdX the Id of its object property whose name starts with X (IdConta: ContaBancaria.Id),
        /// else the same in the objects it holds, down to depth levels (Uf: Endereco.UF).
        /// </summary>
        private static bool Field(JsonNode? node, string key, int depth, out JsonNode? value)
        {
            value = null;
            if (node is not JsonObject o)
                return false;
            var own = o.FirstOrDefault(p => p.Key.Equals(key, StringComparison.OrdinalIgnoreCase) && p.Value is not JsonObject and not JsonArray);
            if (own.Key == null && key.Length > 2 && key.StartsWith("Id"))
                own = o.FirstOrDefault(p => p.Key.StartsWith(key[2..], StringComparison.OrdinalIgnoreCase) && p.Value is null or JsonObject);
            if (own.Key != null)
            {
                value = own.Value is JsonObject reference ? reference["Id"] : own.Value;
                return true;
            }
            foreach (var (_, v) in o)
                if (depth > 0 && Field(v, key, depth - 1, out value))
                    return true;
            return false;
        }

        /// <summary>Texts equal without case, or numbers of equal value.</summary>
        private static bool Same(JsonNode? a, JsonNode? b) => string.Equals(J.Str(a), J.Str(b), StringComparison.OrdinalIgnoreCase)
            || a?.GetValueKind() == JsonValueKind.Number && b?.GetValueKind() == JsonValueKind.Number && J.Dec(a) == J.Dec(b);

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
