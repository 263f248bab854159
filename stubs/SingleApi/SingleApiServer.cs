// Stand-in for the Single API server: builds the web application, loads the seed file, checks
// the sign-in token and sends each request to the generic entity operations or to the actions
// of Actions.cs. Errors are answered as problem details ({"status", "title", "detail"}).
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SingleApi
{
    public static class SingleApiServer
    {
        /// <summary>
        /// The application, not started. The seed file is the setting "seed" (--seed path),
        /// by default seed.json next to the program.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var store = new EntityStore();
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            Seed(store, app.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var server = new Server(store, app.Logger);
            app.Run(server.Handle);
            return app;
        }

        /// <summary>The seed holds one array of entities per set: {"empresas": [...], "usuarios": [...]}.</summary>
        private static void Seed(EntityStore store, string path)
        {
            if (!File.Exists(path))
                return;
            foreach (var (set, items) in JsonNode.Parse(File.ReadAllText(path))!.AsObject())
                foreach (var item in (items as JsonArray ?? []).OfType<JsonObject>())
                    store.Save(set, item, null);
        }
    }

    /// <summary>What a handler gets: the request's set, argument, body and company.</summary>
    public record Call(EntityStore Store, Server Server, string Set, string? Arg, JsonNode? Body, Guid? Empresa, HttpRequest Request)
    {
        public Guid Id => Guid.TryParse(Arg, out var id) ? id : throw new ApiException(400, $"Id inválido: {Arg}");
        public JsonObject Obj => Body as JsonObject ?? throw new ApiException(400, "Corpo da requisição ausente");
        public JsonArray Arr => Body as JsonArray ?? throw new ApiException(400, "Lista ausente no corpo da requisição");
        public Guid EmpresaAtual => Empresa ?? throw new ApiException(400, "Nenhuma empresa selecionada");
        public JsonObject Save(string set, JsonObject entity) => Store.Save(set, entity, Empresa);
    }

    public class Server(EntityStore store, ILogger logger)
    {
        public readonly HashSet<string> Tokens = [];
        public readonly Dictionary<string, string> Codes = new(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> Resets = [];
        public readonly Dictionary<string, byte[]> Files = [];
        public ILogger Logger => logger;

        public async Task Handle(HttpContext context)
        {
            var request = context.Request;
            var segments = request.Path.Value!.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var set = segments[0].ToLowerInvariant();
            var action = segments.Length > 1 ? segments[1].ToLowerInvariant() : "";
            var arg = segments.Length > 2 ? segments[2] : null;
            try
            {
                // Stored files are public (the program shows them by address); besides the
                // sign-in and password-reset actions, the rest needs the token given at sign-in.
                if (set == "files" && request.Method == "GET")
                {
                    await context.Response.Body.WriteAsync(Files.TryGetValue(segments[^1], out var file) ? file : throw new ApiException(404, "Arquivo não encontrado"));
                    return;
                }
                if (!(set == "authentication" && action != "usuario") && !Tokens.Contains(request.Headers.Authorization.ToString().Replace("Bearer ", "")))
                    throw new ApiException(401, "Não autenticado");

                JsonNode? body = null;
                if (request.ContentLength > 0 || request.Headers.TransferEncoding.Count > 0)
                    body = await JsonNode.ParseAsync(request.Body);
                Guid? empresa = Guid.TryParse(request.Headers["Empresa"], out var e) ? e : null;

                object? result;
                lock (store)
                {
                    var call = new Call(store, this, set, arg, body, empresa, request);
                    if (Actions.Specific.TryGetValue($"{request.Method} {set}/{action}", out var specific))
                        result = specific(call);
                    else if (segments.Length == 1 && request.Method == "POST")
                        result = store.Save(set, call.Obj, empresa);
                    else if (segments.Length == 2 && Guid.TryParse(action, out var id))
                        result = request.Method == "DELETE" ? store.Delete(set, id) : store.Get(set, id);
                    else if (Actions.Generic.TryGetValue($"{request.Method} {action}", out var generic))
                        result = generic(call);
                    else
                        throw new ApiException(404, $"Rota desconhecida: {request.Method} {request.Path}");
                }
                await Write(context.Response, 200, result);
            }
            catch (Exception ex)
            {
                var status = ex is ApiException api ? api.Status : ex is JsonException or FormatException ? 400 : 500;
                context.Response.ContentType = "application/problem+json";
                await Write(context.Response, status, new JsonObject { ["status"] = status, ["title"] = "Erro", ["detail"] = ex.Message });
            }
        }

        /// <summary>Passwords of the users held never leave the server.</summary>
        private static JsonNode WithoutPasswords(JsonNode node)
        {
            if (node is JsonObject o)
                o.Remove("Senha");
            foreach (var child in node is JsonObject obj ? obj.Select(p => p.Value) : node as JsonArray ?? [])
                if (child != null)
                    WithoutPasswords(child);
            return node;
        }

        private static async Task Write(HttpResponse response, int status, object? result)
        {
            response.StatusCode = status;
            if (result is byte[] bytes)
            {
                response.ContentType = "application/octet-stream";
                await response.Body.WriteAsync(bytes);
                return;
            }
            response.ContentType ??= "application/json";
            var json = result is JsonNode node ? WithoutPasswords(node.DeepClone()).ToJsonString() : JsonSerializer.Serialize(result);
            await response.Body.WriteAsync(Encoding.UTF8.GetBytes(json));
        }
    }
}
