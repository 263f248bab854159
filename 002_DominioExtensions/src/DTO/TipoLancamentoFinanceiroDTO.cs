/*
 * A financial entry type, listed as code and description. TipoLancamento is nullable, so unset
 * differs from Credito, which is 0.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class TipoLancamentoFinanceiroDTO : EntityDTO
    {
        public OperacaoFinanceiraCom OperacaoFinanceiraCom { get; set; }
        public string Descricao { get; set; }
        public TipoLancamento? TipoLancamento { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
