/*
 * Adds a list of EntidadeRelatorio values to filter on.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchTemplateEmailInfo : SearchInfo
    {
        public List<EntidadeRelatorio> Entidades { get; set; }
    }
}
