/*
 * Adds a stock id, group, location text and numeric code to SearchInfo.
 */
namespace Dominio.Info
{
    public class SearchItemEstoqueInfo : SearchInfo
    {
        public Guid? IdEstoque { get; set; }
        public string Grupo { get; set; }
        public string Localizacao { get; set; }
        public long? Codigo { get; set; }
    }
}
