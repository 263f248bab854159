/*
 * Maps a source CFOP, ICMS situation code and rate to the destination ones used to adjust ICMS.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ReajusteICMSDTO : EntityDTO
    {
        public CfopDTO Cfop { get; set; }
        public CfopDTO CfopDestino { get; set; }
        public CstICMS CstICMS { get; set; }
        public CstICMS CstICMSDestino { get; set; }
        public decimal Aliquota { get; set; }
        public decimal AliquotaDestino { get; set; }
    }
}
