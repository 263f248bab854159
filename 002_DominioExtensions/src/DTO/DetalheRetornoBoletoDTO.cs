namespace Dominio.DTO
{
    public class DetalheRetornoBoletoDTO : EntityDTO
    {
        public decimal ValorPago { get; set; }
        public DateTime? DataCredito { get; set; }

        /// <summary>
        /// The boleto the bank line pays, which ties the payment to its instalment.
        /// </summary>
        public BoletoDTO Boleto { get; set; }
    }
}
