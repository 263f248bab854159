using System.Text.Json;
using System.Text.Json.Serialization;

namespace ApiClient.ApiConnect
{
    /// <summary>
    /// JSON settings shared by every request: property names as declared (PascalCase), read
    /// without regard to case, enums by name, and back-references between DTOs cut instead of
    /// failing.
    /// </summary>
    public static class ApiJson
    {
        public static readonly JsonSerializerOptions Options = new()
        {
            PropertyNameCaseInsensitive = true,
            ReferenceHandler = ReferenceHandler.IgnoreCycles,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            Converters = { new JsonStringEnumConverter(), new StreamConverter() }
        };

        /// <summary>Report bytes cached on the client (RelatorioInfo.FileCache) are not sent.</summary>
        private class StreamConverter : JsonConverter<Stream>
        {
            public override Stream? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                reader.Skip();
                return null;
            }

            public override void Write(Utf8JsonWriter writer, Stream value, JsonSerializerOptions options) => writer.WriteNullValue();
        }

        /// <summary>Header that carries the company chosen by ApiHandler.SetEmpresa.</summary>
        public const string EmpresaHeader = "Empresa";
    }
}
