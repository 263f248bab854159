/*
 * An e-mail template with subject and HTML body, listed as its code and description.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class TemplateEmailDTO : EntityDTO
    {
        /// <summary>
        /// Nullable, so an unset entity stays distinct from ApenasMovimento, the enum's 0.
        /// </summary>
        public EntidadeRelatorio? Entidade { get; set; }
        public string Descricao { get; set; }
        public string Html { get; set; }
        public string Subject { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
