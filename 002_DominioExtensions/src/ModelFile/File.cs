using Dominio.Enumerations;

namespace Dominio.ModelFile
{
    /// <summary>
    /// A file sent to storage: its name, kind and content.
    /// </summary>
    public class File
    {
        public string Name { get; set; }
        public FileType Type { get; set; }
        public byte[] Stream { get; set; }
    }
}
