/*
 * A Fator between a commercial unit and a stock unit.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class FatorConversaoDTO : EntityDTO
    {
        public decimal Fator { get; set; }
        public UnidadeMedida UnidadeCom { get; set; }
        public UnidadeMedida UnidadeEst { get; set; }

        /// <summary>
        /// Shows only the enum name of UnidadeCom, so two factors for the same unit look alike.
        /// </summary>
        public override string ToString() => UnidadeCom.ToString();
    }
}
