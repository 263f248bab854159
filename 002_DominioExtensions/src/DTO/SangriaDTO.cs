/*
 * A cash withdrawal from a register: reason, type, user and its financial entry.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class SangriaDTO : EntityDTO
    {
        public CaixaDTO Caixa { get; set; }
        public string Motivo { get; set; }
        public TipoSangria TipoSangria { get; set; }
        public UsuarioDTO Usuario { get; set; }
        public LancamentoFinanceiroDTO LancamentoFinanceiro { get; set; }
    }
}
