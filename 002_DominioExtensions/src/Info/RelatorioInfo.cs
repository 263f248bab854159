/*
 * Describes one report request: the report by id or Relatorio text, the entity, type and format,
 * and preview and empty-report flags. It also carries the search filter, both as an ISearchInfo
 * object and as a SearchInfo string, plus a file name and stream.
 */
using Dominio.DTO;
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class RelatorioInfo
    {
        public bool EmptyReport { get; set; }
        public bool? Padrao { get; set; }
        public bool Preview { get; set; }
        public EntidadeRelatorio? Entidade { get; set; }
        public FormatoRelatorio FormatoRelatorio { get; set; }
        public Guid? IdRelatorio { get; set; }
        public ISearchInfo ISearchInfo { get; set; }
        public EntityIdDTO Entity { get; set; }
        public Stream FileCache { get; set; }
        public string FileName { get; set; }
        public string Relatorio { get; set; }
        public TipoRelatorio? Tipo { get; set; }
        public string SearchInfo { get; set; }
    }
}
