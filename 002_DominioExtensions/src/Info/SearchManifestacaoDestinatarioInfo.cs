/*
 * Adds Periodo and SemMovimento flags, a list of months, and Chave and Numero text filters.
 */
namespace Dominio.Info
{
    public class SearchManifestacaoDestinatarioInfo : SearchInfo
    {
        public bool? Periodo { get; set; }
        public bool? SemMovimento { get; set; }
        public List<DateTime?> Meses { get; set; }
        public string Chave { get; set; }
        public string Numero { get; set; }
    }
}
