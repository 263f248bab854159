/*
 * Pairs one email message with a list of entity ids.
 */
using Dominio.DTO;

namespace Dominio.Info
{
    public class BatchEmailInfo
    {
        public EmailMessageDTO EmailMessage { get; set; }
        public List<Guid> EntitiesId { get; set; }
    }
}
