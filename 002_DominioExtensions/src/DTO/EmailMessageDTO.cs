/*
 * One email message: recipient, subject, body, status, email configuration, template, user,
 * attachment info, and an optional pointer to a related entity.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class EmailMessageDTO : EntityDTO
    {
        public ConfiguracaoEmailDTO ConfiguracaoEmail { get; set; }
        public EntidadeRelatorio? EntitadeRelatorio { get; set; }
        public StatusEmail StatusEmail { get; set; }
        public string Message { get; set; }
        public string Subject { get; set; }
        public string To { get; set; }
        public TemplateEmailDTO TemplateEmail { get; set; }
        public UsuarioDTO Usuario { get; set; }
        public string AttachmentInfo { get; set; }
        /// <summary>
        /// Nullable, and paired with EntitadeRelatorio to name which entity the message concerns.
        /// </summary>
        public Guid? IdEntity { get; set; }
    }
}
