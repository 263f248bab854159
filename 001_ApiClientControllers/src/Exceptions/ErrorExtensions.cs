using Dominio.Results;

namespace ApiClient.Exceptions
{
    /// <summary>
    /// Turns what goes wrong on the way to the server into a Dominio Error, so callers get a
    /// failed Result instead of an exception.
    /// </summary>
    public static class ErrorExtensions
    {
        /// <summary>Code of the errors raised before any answer of the server (no connection, no address, unreadable reply).</summary>
        public const int SemResposta = 0;

        public static Error ToError(this Exception exception) => exception switch
        {
            HttpRequestException => new Error(SemResposta, $"Não foi possível conectar ao servidor: {exception.Message}", null),
            TaskCanceledException => new Error(SemResposta, "O servidor não respondeu a tempo", null),
            _ => new Error(SemResposta, exception.Message, null)
        };
    }
}
