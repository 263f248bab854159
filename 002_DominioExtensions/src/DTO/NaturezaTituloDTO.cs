/*
 * Title nature settings: the entity kind it applies to, flags for asset, issuer company and
 * transitory, an optional title type, and four financial entry types, used for bank, wallet,
 * interest and late charge entries. ToString gives "code - description".
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class NaturezaTituloDTO : EntityDTO
    {
        public bool ComBem { get; set; }
        public bool EmpresaEmitente { get; set; }
        public bool Transitoria { get; set; }
        public string Descricao { get; set; }
        public TipoEntidade Entidade { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroBanco { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroCarteira { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroJuros { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiroMora { get; set; }
        public TipoTitulo? TipoTitulo { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
