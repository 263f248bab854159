using ApiClient.ApiConnect;
using ApiClient.Configuration;
using ApiClient.Exceptions;
using Dominio.Results;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;

namespace ApiClient
{
    /// <summary>
    /// JSON over HTTP to the Single API. Every call returns a Result: a refused connection, a
    /// timeout or an error status of the server comes back as a failed Result carrying the
    /// server's message, never as an exception. The sign-in token and the current company go
    /// with every request once set.
    /// </summary>
    public class SingleHttpClient
    {
        private readonly HttpClient _http = new();
        private readonly string _setting;

        /// <param name="baseAddress">Base address of the API, or null when its setting is missing.</param>
        /// <param name="setting">Name of the setting the address came from, for the error message.</param>
        public SingleHttpClient(string? baseAddress, string setting)
        {
            _setting = setting;
            if (baseAddress != null)
                _http.BaseAddress = new Uri(baseAddress);
        }

        /// <summary>Bearer token of the signed-in user (kept by AuthenticationController.Authenticate).</summary>
        public string? Token { get; set; }

        /// <summary>Company sent with each request (ApiHandler.SetEmpresa).</summary>
        public Guid? IdEmpresa { get; set; }

        public Task<Result<TOut>> GetAsync<TOut>(string relativePath) => SendAsync<TOut>(HttpMethod.Get, relativePath, null);

        public Task<Result<TOut>> PostAsync<TOut>(string relativePath, object? body) => SendAsync<TOut>(HttpMethod.Post, relativePath, body);

        public Task<Result<TOut>> DeleteAsync<TOut>(string relativePath) => SendAsync<TOut>(HttpMethod.Delete, relativePath, null);

        private async Task<Result<TOut>> SendAsync<TOut>(HttpMethod verb, string relativePath, object? body)
        {
            if (_http.BaseAddress == null)
                return Result<TOut>.Fail(new Error(ErrorExtensions.SemResposta, $"Endereço da API não configurado: defina {_setting}", null));
            try
            {
                using var request = new HttpRequestMessage(verb, relativePath);
                // The body is written as its run-time type, so a search info passed as
                // ISearchInfo still sends all of its filters.
                if (body != null)
                    request.Content = JsonContent.Create(body, body.GetType(), options: ApiJson.Options);
                if (Token != null)
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                if (IdEmpresa != null)
                    request.Headers.Add(ApiJson.EmpresaHeader, IdEmpresa.ToString());

                using var response = await _http.SendAsync(request);
                if (!response.IsSuccessStatusCode)
                    return Result<TOut>.Fail(await ReadError(response));

                // Reports and files come back as bytes.
                if (typeof(TOut) == typeof(MemoryStream))
                    return Result<TOut>.Success((TOut)(object)new MemoryStream(await response.Content.ReadAsByteArrayAsync()));

                var content = await response.Content.ReadAsStringAsync();
                return Result<TOut>.Success(content.Length == 0 ? default! : JsonSerializer.Deserialize<TOut>(content, ApiJson.Options)!);
            }
            catch (Exception ex)
            {
                return Result<TOut>.Fail(ex.ToError());
            }
        }

        /// <summary>
        /// The server answers errors as problem details ({"status", "title", "detail"}); the
        /// detail becomes the description, or the bare body when it is not JSON.
        /// </summary>
        private static async Task<Error> ReadError(HttpResponseMessage response)
        {
            var content = await response.Content.ReadAsStringAsync();
            ErrorDetails? details = null;
            try { details = JsonSerializer.Deserialize<ErrorDetails>(content, ApiJson.Options); }
            catch (JsonException) { }
            var message = details?.detail ?? details?.title ?? (string.IsNullOrWhiteSpace(content) ? response.ReasonPhrase : content);
            return new Error((int)response.StatusCode, message ?? response.StatusCode.ToString(), details);
        }
    }
}
