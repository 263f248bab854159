/*
 * Fiscal data of one movement line. PIS, COFINS, ICMS and IPI start as new records ready to fill;
 * Cest, Cfop and Ncm start null.
 */
namespace Dominio.DTO
{
    public class ItemMovimentoFiscalDTO : EntityDTO
    {
        public CestDTO Cest { get; set; }
        public CfopDTO Cfop { get; set; }
        public CofinsDTO Cofins { get; set; } = new();
        public IcmsDTO Icms { get; set; } = new();
        public IpiDTO Ipi { get; set; } = new();
        public NcmDTO Ncm { get; set; }
        public PisDTO Pis { get; set; } = new();
        public decimal ValorFrete { get; set; }
        public decimal ValorTributos { get; set; }
    }
}
