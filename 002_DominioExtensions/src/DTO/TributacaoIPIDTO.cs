/*
 * IPI setup with incoming and outgoing CST codes, a percentage and a substituted percentage,
 * listed as code and description.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class TributacaoIPIDTO : EntityDTO
    {
        public CstIPI CstEntrada { get; set; }
        public CstIPI CstSaida { get; set; }
        public decimal Percentual { get; set; }
        public decimal PercentualSubstituido { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
