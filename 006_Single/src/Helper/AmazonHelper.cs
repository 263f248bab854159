/*
 * Puts the path, file type and byte content into a File model, sends it to the API client's files
 * controller for upload and returns that call's string result unchanged.
 */
namespace Single.Helper
{
    using System.Threading.Tasks;
    using Dominio.Enumerations;
    using Dominio.ModelFile;
    using Dominio.Results;

    public class AmazonHelper
    {
        public async Task<Result<string>> UploadFile(string path, FileType fileType, byte[] stream)
        {
            var file = new File { Name = path, Type = fileType, Stream = stream };
            return await ApiClient.ApiHandler.FilesController().UploadFile(file);
        }
    }
}
