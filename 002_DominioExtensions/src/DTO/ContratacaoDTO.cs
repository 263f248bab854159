/*
 * One hiring record. DataAdmissao stays null until a date is set.
 */
namespace Dominio.DTO
{
    public class ContratacaoDTO : EntityDTO
    {
        public DateTime? DataAdmissao { get; set; }
    }
}
