using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class FilesController : ControllerBase<Dominio.ModelFile.File>
    {
        public FilesController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Stores the file under its name; the Value is the address it can be read from.</summary>
        public Task<Result<string>> UploadFile(Dominio.ModelFile.File file, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<string>("", file, path, method, lineNumber);
    }
}
