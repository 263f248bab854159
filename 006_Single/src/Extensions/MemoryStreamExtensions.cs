using System.IO;

namespace Single.Extensions;

public static class MemoryStreamExtensions
{
    /// <summary>
    /// Rewinds the stream to 0 before reading, so the whole content is written regardless of the
    /// current Position. The source stream is closed afterwards. Sizes above int.MaxValue overflow the cast.
    /// </summary>
    public static void SaveFile(this MemoryStream ms, string path)
    {
        using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
        {
            var bytes = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(bytes, 0, (int)ms.Length);
            fs.Write(bytes, 0, bytes.Length);
            ms.Close();
        }
    }

    public static MemoryStream GetStreamFromBase64(this string base64)
    {
        // Throws FormatException on invalid Base64. The resulting stream is non-resizable and
        // positioned at 0.
        return new MemoryStream(Convert.FromBase64String(base64));
    }
}
