using ApiClient.Controllers.Interfaces;
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>
    /// The generic members of every controller. The route prefix _path is the class name without
    /// "Controller" ("ClientesController" -> "clientes/"); a controller made by ControllerFactory
    /// for an entity with no controller of its own uses the entity name without "DTO".
    /// Each method ends with the caller attributes, which only feed the log.
    /// </summary>
    public class ControllerBase<T> : IController<T>, IControllerEmpresas where T : class
    {
        protected readonly SingleHttpClient _client;
        protected readonly ILogger _logger;
        protected readonly string _path;

        public ControllerBase(SingleHttpClient client, ILogger logger)
        {
            _client = client;
            _logger = logger;
            var name = GetType().IsGenericType ? typeof(T).Name.Replace("DTO", "") : GetType().Name.Replace("Controller", "");
            _path = name.ToLowerInvariant() + "/";
        }

        public Task<Result<T>> Get(Guid id, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<T>($"{id}", path, method, lineNumber);

        /// <summary>
        /// The server inserts or updates by the entity's Id, so update only states the caller's
        /// intent; useToast belongs to the caller's notifications (ApiClient shows none).
        /// </summary>
        public Task<Result<T>> Save(T entity, bool update = false, bool useToast = true, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<T>("", entity, path, method, lineNumber);

        public Task<Result<SearchedInfo<T>>> Search<TInfo>(TInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<SearchedInfo<T>>("search", info, path, method, lineNumber);

        public Task<Result<bool>> Delete(Guid id, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => DeleteAsync<bool>($"{id}", path, method, lineNumber);

        public Task<Result<NavigatedInfo<T>>> Navigate(NavigationInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<NavigatedInfo<T>>("navigate", info, path, method, lineNumber);

        public Task<Result<List<EmpresaDTO>>> GetEmpresas(Guid entityId, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<EmpresaDTO>>($"empresas/{entityId}", path, method, lineNumber);

        public Task<Result<bool>> LinkEmpresa(LinkEmpresaInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("empresas", info, path, method, lineNumber);

        protected async Task<Result<X>> GetAsync<X>(string route, string path, string method, int lineNumber)
            => Logged(await _client.GetAsync<X>(_path + route), path, method, lineNumber, route);

        protected async Task<Result<X>> PostAsync<X>(string route, object? body, string path, string method, int lineNumber)
            => Logged(await _client.PostAsync<X>(_path + route, body), path, method, lineNumber, route);

        protected async Task<Result<X>> DeleteAsync<X>(string route, string path, string method, int lineNumber)
            => Logged(await _client.DeleteAsync<X>(_path + route), path, method, lineNumber, route);

        private Result<X> Logged<X>(Result<X> result, string path, string method, int lineNumber, string route)
        {
            LogResult(result, path, method, lineNumber, _path + route);
            return result;
        }

        /// <summary>Logs where the call came from and how it ended: the message on success, the server's error on failure.</summary>
        protected void LogResult<X>(Result<X> result, string path, string method, int lineNumber, string message)
        {
            if (result.IsSuccess)
                _logger.LogInformation("{File}:{Line} {Method}: {Message}", Path.GetFileName(path), lineNumber, method, message);
            else
                _logger.LogWarning("{File}:{Line} {Method}: {Message} falhou: {Error}", Path.GetFileName(path), lineNumber, method, message, result.Error);
        }
    }
}
