namespace Dominio.DTO
{
    /// <summary>
    /// Totals of one tax over a movement: base and value, plus the substitution ones for ICMS.
    /// </summary>
    public class ImpostoTotalDTO
    {
        public decimal BaseCalculo { get; set; }
        public decimal Valor { get; set; }
        public decimal BaseCalculoSubstituido { get; set; }
        public decimal ValorSubstituido { get; set; }
        public decimal Outras { get; set; }
    }

    /// <summary>
    /// The notes printed on a fiscal document: for the tax authority and for the taxpayer.
    /// </summary>
    public class ObservacaoMovimentoDTO
    {
        public string Fiscal { get; set; }
        public string Complementar { get; set; }
    }
}
