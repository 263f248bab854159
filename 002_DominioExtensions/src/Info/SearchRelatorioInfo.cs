/*
 * Adds nullable EntidadeRelatorio and TipoRelatorio filters to SearchInfo.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchRelatorioInfo : SearchInfo
    {
        public EntidadeRelatorio? Entidade { get; set; }
        public TipoRelatorio? Tipo { get; set; }
    }
}
