/*
 * Links a report entity to a nature, held by its id and name.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class NaturezaRelatorioDTO : EntityDTO
    {
        public EntidadeRelatorio EntidadeRelatorio { get; set; }
        public Guid IdNatureza { get; set; }
        public string Natureza { get; set; }
    }
}
