/*
 * One cartão corporativo bill: the card, its due date, item lines and a TituloDTO.
 */
namespace Dominio.DTO
{
    public class FaturaCartaoCorporativoDTO : EntityDTO
    {
        public List<ItemFaturaCartaoCorporativoDTO> Itens { get; set; }
        public CartaoCorporativoDTO Cartao { get; set; }
        public DateTime? VencimentoFatura { get; set; }
        public TituloDTO Titulo { get; set; }
    }
}
