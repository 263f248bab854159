/*
 * Adds nullable TipoEntidade and TipoTitulo filters to SearchInfo.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchNaturezaTituloInfo : SearchInfo
    {
        public TipoEntidade? TipoEntidade { get; set; }
        public TipoTitulo? TipoTitulo { get; set; }
    }
}
