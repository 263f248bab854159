/*
 * Settings of an operation nature: flags for cost price, returns, issuer company, automatic
 * billing, stock, fiscal operation, budget, payment and use and consumption, plus optional NF-e
 * purpose, buyer presence, document model, movement nature, issuer or recipient kind and title
 * nature. It implements INatureza, as NaturezaServicoDTO does. Nullable enums leave a setting
 * unset instead of forcing a default. ToString gives "code - description", for example 5 and Venda
 * give "5 - Venda".
 */
using Dominio.Enumerations;
using Dominio.Interface;

namespace Dominio.DTO
{
    public class NaturezaOperacaoDTO : EntityDTO, INatureza
    {
        public bool CalculaPrecoCustoVenda { get; set; }
        public bool Devolucao { get; set; }
        public bool EmpresaEmitente { get; set; }
        public bool FaturamentoAutomatico { get; set; }
        public bool MovimentaEstoque { get; set; }
        public bool OperacaoFiscal { get; set; }
        public bool Orcamento { get; set; }
        public bool Pagamento { get; set; }
        public bool UsoConsumo { get; set; }
        public FinalidadeEmissaoNfe? FinalidadeEmissaoNfe { get; set; }
        public IndicadorPresencaComprador? IndicadorPresencaComprador { get; set; }
        public ModeloDocumentoFiscal? ModeloDocumentoFiscal { get; set; }
        public NaturezaMovimento? NaturezaMovimento { get; set; }
        public NaturezaTituloDTO NaturezaTitulo { get; set; }
        public string Descricao { get; set; }
        public string DescricaoPdv { get; set; }
        public TipoEntidade? EmitenteDestinatario { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
