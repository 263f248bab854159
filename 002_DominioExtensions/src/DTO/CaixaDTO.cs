/*
 * A caixa on one Pdv and Turno, with its opening balance.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class CaixaDTO : EntityDTO
    {
        public DateTime DataAbertura { get; set; }
        /// <summary>
        /// Not nullable: until it is set, it reads DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DataFechamento { get; set; }
        public PdvDTO Pdv { get; set; }
        public Turno Turno { get; set; }
        public LancamentoFinanceiroDTO SaldoInicial { get; set; }
    }
}
