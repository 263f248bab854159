namespace Dominio.DTO
{
    public class ItemMovimentoFiscalDTO : EntityDTO
    {
        public CestDTO Cest { get; set; }
        public CfopDTO Cfop { get; set; }
        public CofinsDTO Cofins { get; set; }
        public IcmsDTO Icms { get; set; }
        public IpiDTO Ipi { get; set; }
        public NcmDTO Ncm { get; set; }
        public PisDTO Pis { get; set; }
        public decimal ValorFrete { get; set; }
        public decimal ValorTributos { get; set; }
    }
}
