/*
 * Declares the CRUD and paging calls that ControllerBase implements for each entity type.
 */
using Dominio.Info;
using Dominio.Results;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>What the edit and list screens reach through ControllerFactory for any entity.</summary>
    public interface IController<T> where T : class
    {
        /// <summary>
        /// The caller attributes are declared on the interface too, so a call made through
        /// IController&lt;T&gt; still fills in the caller's file, member and line for the log.
        /// </summary>
        Task<Result<T>> Get(Guid id, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0);

        Task<Result<T>> Save(T entity, bool update = false, bool useToast = true, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0);

        /// <summary>
        /// TInfo is unconstrained, so any filter object compiles and is posted as the body.
        /// </summary>
        Task<Result<SearchedInfo<T>>> Search<TInfo>(TInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0);

        Task<Result<bool>> Delete(Guid id, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0);

        Task<Result<NavigatedInfo<T>>> Navigate(NavigationInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0);
    }
}
