/*
 * Ties one boleto's amount to its ItemTituloDTO and to its ConfiguracaoBoletoDTO.
 */
namespace Dominio.DTO
{
    public class BoletoDTO : EntityDTO
    {
        public ConfiguracaoBoletoDTO ConfiguracaoBoleto { get; set; }
        public decimal Valor { get; set; }
        public ItemTituloDTO ItemTitulo { get; set; }
    }
}
