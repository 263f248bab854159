/*
 * Lists navigable screens, each member tied through its Description attribute to a relative XAML
 * path under "View/". Code that reads the attribute gets the page to load, while the member itself
 * gives a stable identifier and an integer value. Most members take implicit values in declaration
 * order, and the last three sit at fixed values far above them.
 */
using System.ComponentModel;

namespace Single.ModelView
{
    /// <summary>
    /// Implicit values run from 0 for BuscaCliente to 58 for Chat. Inserting a member mid-list
    /// shifts every implicit member after it by one, so any stored or compared integer would then
    /// point at a different page.
    /// </summary>
    public enum Pages
    {
        /// <summary>
        /// First member, so its value is 0, which is also what an unset Pages holds.
        /// </summary>
        [Description("View/Cadastros/BuscaCliente.xaml")]
        BuscaCliente,

        [Description("View/Configuracoes/GerenciamentoUsuario.xaml")]
        GerenciamentoUsuario,

        [Description("View/Cadastros/BuscaFornecedor.xaml")]
        BuscaFornecedor,

        [Description("View/Cadastros/BuscaFuncionario.xaml")]
        BuscaFuncionario,

        [Description("View/Cadastros/BuscaSocio.xaml")]
        BuscaSocio,

        [Description("View/Cadastros/BuscaProduto.xaml")]
        BuscaProduto,

        [Description("View/Cadastros/BuscaEstoque.xaml")]
        BuscaEstoque,

        [Description("View/Cadastros/BuscaTipoLancamentoFinanceiro.xaml")]
        BuscaTipoLancamentoFinanceiro,

        [Description("View/Cadastros/BuscaNaturezaTitulo.xaml")]
        BuscaNaturezaTitulo,

        [Description("View/Cadastros/BuscaCarteira.xaml")]
        BuscaCarteira,

        [Description("View/Cadastros/BuscaContaBancaria.xaml")]
        BuscaContaBancaria,

        [Description("View/Cadastros/BuscaCarteiraBancaria.xaml")]
        BuscaCarteiraBancaria,

        [Description("View/Cadastros/BuscaNaturezaOperacao.xaml")]
        BuscaNaturezaOperacao,

        [Description("View/Cadastros/BuscaFormaPagamento.xaml")]
        BuscaFormaPagamento,

        [Description("View/Cadastros/BuscaTipoPagamento.xaml")]
        BuscaTipoPagamento,

        [Description("View/Cadastros/BuscaTributacaoICMS.xaml")]
        BuscaTributacaoICMS,

        [Description("View/Cadastros/BuscaTributacaoIPI.xaml")]
        BuscaTributacaoIPI,

        [Description("View/Cadastros/BuscaTributacaoPISCOFINS.xaml")]
        BuscaTributacaoPISCOFINS,

        /// <summary>
        /// Uses the Cadastros folder, a different XAML file from ConfiguracaoFiscalProduto's path
        /// under Fiscal.
        /// </summary>
        [Description("View/Cadastros/BuscaConfiguracaoFiscalProduto.xaml")]
        BuscaConfiguracaoFiscalProduto,

        [Description("View/Cadastros/BuscaSerieDocumentoFiscal.xaml")]
        BuscaSerieDocumentoFiscal,

        [Description("View/Financeiro/FluxoTitulo.xaml")]
        FluxoTitulo,

        [Description("View/Financeiro/FaturamentoTitulo.xaml")]
        FaturamentoTitulo,

        [Description("View/Financeiro/FluxoLancamentoFinanceiro.xaml")]
        FluxoLancamentoFinanceiro,

        [Description("View/Movimentos/FluxoMovimento.xaml")]
        FluxoMovimento,

        [Description("View/Configuracoes/BuscaConfiguracaoBoleto.xaml")]
        BuscaConfiguracaoBoleto,

        [Description("View/Configuracoes/ConfiguracaoNfe.xaml")]
        ConfiguracaoNfe,

        /// <summary>
        /// The member name ends in "Financeira" and the XAML file name ends in "Financeiro"; the
        /// attribute text is the path used.
        /// </summary>
        [Description("View/Configuracoes/ConfiguracaoFinanceiro.xaml")]
        ConfiguracaoFinanceira,

        [Description("View/Financeiro/Boleto.xaml")]
        Boleto,

        [Description("View/Servicos/BuscaContrato.xaml")]
        BuscaContrato,

        [Description("View/Servicos/Fatura.xaml")]
        Fatura,

        [Description("View/Movimentos/Nfe.xaml")]
        Nfe,

        [Description("View/Movimentos/ManifestacaoDestinatario.xaml")]
        ManifestacaoDestinatario,

        [Description("View/Configuracoes/Empresa.xaml")]
        Empresa,

        [Description("View/Configuracoes/BuscaConfiguracaoEmail.xaml")]
        BuscaConfiguracaoEmail,

        /// <summary>
        /// Same page name as BuscaConfiguracaoFiscalProduto's target, but it lives in the Fiscal
        /// folder rather than Cadastros.
        /// </summary>
        [Description("View/Fiscal/ConfiguracaoFiscalProduto.xaml")]
        ConfiguracaoFiscalProduto,

        /// <summary>
        /// This member's path names the BuscaTransferencia view, so going by the attribute it opens
        /// that file.
        /// </summary>
        [Description("View/Financeiro/BuscaTransferencia.xaml")]
        FluxoTransferencia,

        [Description("View/Cadastros/BuscaBem.xaml")]
        BuscaBem,

        [Description("View/Financeiro/FluxoBaixaTitulo.xaml")]
        FluxoBaixaTitulo,

        [Description("View/Cadastros/BuscaNaturezaServico.xaml")]
        BuscaNaturezaServico,

        [Description("View/Servicos/FluxoServico.xaml")]
        FluxoServico,

        [Description("View/Financeiro/MutuoFinanceiro.xaml")]
        MutuoFinanceiro,

        [Description("View/Produtos/Estoques.xaml")]
        Estoques,

        /// <summary>
        /// BuscaCartaoCorporativo (42) and FaturaCartaoCorporativo (43) both resolve to views in
        /// the Financeiro folder.
        /// </summary>
        [Description("View/Financeiro/BuscaCartaoCorporativo.xaml")]
        BuscaCartaoCorporativo,

        [Description("View/Financeiro/FaturaCartaoCorporativo.xaml")]
        FaturaCartaoCorporativo,

        [Description("View/Cadastros/BuscaAdministradora.xaml")]
        BuscaAdministradora,

        [Description("View/Configuracoes/ConfiguracaoNfse.xaml")]
        ConfiguracaoNfse,

        [Description("View/Servicos/Nfse.xaml")]
        Nfse,

        [Description("View/Configuracoes/BuscaConfiguracaoPdv.xaml")]
        BuscaConfiguracaoPdv,

        [Description("View/Cadastros/BuscaCartao.xaml")]
        BuscaCartao,

        [Description("View/Configuracoes/BuscaPerfilUsuario.xaml")]
        BuscaPerfilUsuario,

        [Description("View/Configuracoes/GerenciamentoPdv.xaml")]
        GerenciamentoPdv,

        [Description("View/Configuracoes/ConfiguracaoPix.xaml")]
        ConfiguracaoPix,

        [Description("View/Cadastros/BuscaRelatorio.xaml")]
        BuscaRelatorio,

        [Description("View/Cadastros/BuscaTemplateEmail.xaml")]
        BuscaTemplateEmail,

        [Description("View/Relatorios/Relatorios.xaml")]
        Relatorios,

        [Description("View/Financeiro/ConciliacaoBancaria.xaml")]
        ConciliacaoBancaria,

        [Description("View/Fiscal/ReajusteICMS.xaml")]
        ReajusteICMS,

        [Description("View/Relatorios/MalaDireta.xaml")]
        MalaDireta,

/// <summary>
/// Last implicitly numbered member: counting from BuscaCliente at 0, Chat gets 58.
/// </summary>
[Description("View/Gerencial/Chat.xaml")]
Chat,

/// <summary>
/// Explicitly 997, which leaves 59 through 996 free for members added just after Chat without any
/// clash.
/// </summary>
[Description("View/Gerencial/Dashboard.xaml")]
Dashboard = 997,

       /// <summary>
       /// Explicitly 998. The next one is also set by hand, so the top three values stay the same
       /// whatever is added above them.
       /// </summary>
       [Description("View/Gerencial/PainelControle.xaml")]
        PainelControle = 998,

        /// <summary>
        /// Explicitly 999; a member appended after this one without a value would get 1000.
        /// </summary>
        [Description("View/Cadastros/BuscaNcm.xaml")]
        BuscaNcm = 999
    }
}
