/*
 * Holds one item's ICMS data as flat values: the tax situation code, its own rate, base and value,
 * and a parallel set for the substituted tax, with reduction, MVA, deferral and Simples Nacional
 * credit figures. Every decimal defaults to zero, so an item without ICMS still carries a
 * complete, zero-filled record.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class IcmsDTO : EntityDTO
    {
        public CstICMS Cst { get; set; }
        public decimal CreditoSimplesNacional { get; set; }
        public decimal FCP { get; set; }
        public decimal Percentual { get; set; }
        public decimal PercentualCreditoSimplesNacional { get; set; }
        public decimal PercentualMVA { get; set; }
        public decimal PercentualReducao { get; set; }
        public decimal PercentualReducaoSubstituido { get; set; }
        public decimal PercentualSubstituido { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorSubstituido { get; set; }
        /// <summary>
        /// Nullable, unlike the decimals, so "no base method chosen" can be told apart from any
        /// real modality.
        /// </summary>
        public ModalidadeBaseIcms? ModalidadeBase { get; set; }
        public ModalidadeBaseIcmsSubstituido? ModalidadeBaseSubstituido { get; set; }
        public decimal BaseCalculo { get; set; }
        public decimal BaseCalculoSubstituido { get; set; }
        public decimal BaseSubstituidoRetido { get; set; }
        public decimal PercentualDiferimento { get; set; }
        public decimal SubstituidoRetido { get; set; }
        public decimal ValorDeferimento { get; set; }
    }
}
