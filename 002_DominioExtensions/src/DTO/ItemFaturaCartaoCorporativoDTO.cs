/*
 * One charge on a corporate card invoice, tied to a card entry and an instalment; IdFatura holds
 * the invoice id. ToString gives "code - description".
 */
namespace Dominio.DTO
{
    public class ItemFaturaCartaoCorporativoDTO : EntityDTO
    {
        public DateTime? Data { get; set; }
        public decimal Valor { get; set; }
        public ItemCartaoCorporativoDTO ItemCartao { get; set; }
        public ItemTituloDTO ItemTitulo { get; set; }
        public string Descricao { get; set; }
        public Guid? IdFatura { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
