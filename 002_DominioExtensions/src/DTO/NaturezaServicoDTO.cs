/*
 * Service nature settings: flags for fiscal, goods, budget, payment and automatic billing, a
 * default text, and the operation and title natures it points to. Like NaturezaOperacaoDTO it
 * implements INatureza, and ToString gives "code - description".
 */
using Dominio.Interface;
namespace Dominio.DTO
{
    public class NaturezaServicoDTO : EntityDTO, INatureza
    {
        public bool FaturamentoAutomatico { get; set; }
        public bool Fiscal { get; set; }
        public bool Mercadoria { get; set; }
        public bool Orcamento { get; set; }
        public bool Pagamento { get; set; }
        public NaturezaOperacaoDTO NaturezaOperacao { get; set; }
        public NaturezaTituloDTO NaturezaTitulo { get; set; }
        public string Descricao { get; set; }
        public string DescricaoPdv { get; set; }
        public string TextoPadrao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
