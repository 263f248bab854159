/*
 * Point-of-sale setup: which sale kinds are on, what to print, what the user must fill in, and the
 * operation and service natures for each sale kind, shown as "Codigo - Descricao".
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ConfiguracaoPdvDTO : EntityDTO
    {
        public bool AlterarValorUnitario { get; set; }
        public bool CpfNota { get; set; }
        public bool Devolucao { get; set; }
        public bool FiadoConsumidorNaoIdentificado { get; set; }
        public bool FuncionarioUsuario { get; set; }
        /// <summary>
        /// Two-copy printing is set separately for the cupom and for payment or receipt slips.
        /// </summary>
        public bool ImprimirDuasViasCupom { get; set; }
        public bool ImprimirDuasViasPagamentoRecebimento { get; set; }
        public bool ImprimirRelatorioProdutoCaixa { get; set; }
        public bool NaoImprimirCupom { get; set; }
        public bool NfeNfce { get; set; }
        public bool ObrigarInformarConsumidor { get; set; }
        public bool ObrigarInformarVendedor { get; set; }
        public bool Orcamento { get; set; }
        public bool PagamentosRecebimentos { get; set; }
        public bool PerguntarImprimirCupom { get; set; }
        public bool SolicitarUsuarioVenda { get; set; }
        public bool Venda { get; set; }
        /// <summary>
        /// Four operation natures match the Devolucao, NfeNfce, Orcamento and Venda flags. The
        /// service natures below cover only NfeNfce, Orcamento and Venda; there is none for
        /// Devolucao.
        /// </summary>
        public NaturezaOperacaoDTO NaturezaDevolucao { get; set; }
        public NaturezaOperacaoDTO NaturezaNfeNfce { get; set; }
        public NaturezaOperacaoDTO NaturezaOrcamento { get; set; }
        public NaturezaOperacaoDTO NaturezaVenda { get; set; }
        public NaturezaServicoDTO NaturezaServicoNfeNfce { get; set; }
        public NaturezaServicoDTO NaturezaServicoOrcamento { get; set; }
        public NaturezaServicoDTO NaturezaServicoVenda { get; set; }
        public string Descricao { get; set; }
        public TipoVendaPdv TipoVenda { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
