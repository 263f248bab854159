using Single.Model;
using Single.Services;

namespace Single.Interfaces
{
    /// <summary>
    /// Reads a corporate card statement file chosen by the user. Null means nothing was read.
    /// </summary>
    public interface IImportArquivoCartaoCorporativo
    {
        FaturaCartaoCorporativo? Importar(ISessionService session);
    }
}
