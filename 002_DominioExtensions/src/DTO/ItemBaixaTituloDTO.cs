/*
 * Records the settlement of one instalment and links it to its financial entry, with a date and
 * cancel flag.
 */
namespace Dominio.DTO
{
    public class ItemBaixaTituloDTO : EntityDTO
    {
        public bool Cancelado { get; set; }
        public DateTime? DataBaixa { get; set; }
        public ItemTituloDTO ItemTitulo { get; set; }
        public LancamentoFinanceiroDTO LancamentoFinanceiro { get; set; }
    }
}
