/*
 * One NF-e as seen by its recipient: key, issue date, XML with a HasXml flag, returned events,
 * linked movement and a NextAction number.
 */
namespace Dominio.DTO
{
    public class ManifestacaoDestinatarioDTO : EntityDTO
    {
        public bool HasXml { get; set; }
        public DateTime? DataEmissao { get; set; }
        public int NextAction { get; set; }
        public string Chave { get; set; }
        public XmlNfeDTO Xml { get; set; }
        public List<RetornoEventoNfeDTO> Eventos { get; set; }
        public MovimentoDTO Movimento { get; set; }
    }
}
