/*
 * Fiscal header of a movement: totals per tax for ICMS, PIS, COFINS and IPI, notes, series,
 * document model, NF-e data, transport and total taxes. Unlike the item-level tax records, none of
 * these references starts with an instance, so each may be null until set.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class MovimentoFiscalDTO : EntityDTO
    {
        public ImpostoTotalDTO ICMSTotal { get; set; }
        public ImpostoTotalDTO COFINSTotal { get; set; }
        public ImpostoTotalDTO IPITotal { get; set; }
        public ObservacaoMovimentoDTO ObservacaoMovimento { get; set; }
        public ImpostoTotalDTO PISTotal { get; set; }
        public Guid SerieId { get; set; }
        public int Serie { get; set; }
        public ModeloDocumentoFiscal ModeloDocumentoFiscal { get; set; }
        public NfeDTO Nfe { get; set; }
        public TransporteDTO Transporte { get; set; }
        public decimal ValorTotalTributos { get; set; }
        public CodigoRegimeTributario? RegimeTributarioEmitente { get; set; }
    }
}
