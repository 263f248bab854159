/*
 * Maps an entity DTO type, passed as the generic argument, to the WPF page that edits it and to
 * the view model behind that page. Both static methods compare typeof(T) against a fixed list of
 * DTO types in order, return on the first exact match, and return null for any other type. Pages
 * are built directly with new, so each call gives a fresh instance. View models come from one of
 * two service providers exposed on App.Current, chosen by the dialog flag. The methods share no
 * state and can be called in any order, so a caller wanting both parts of a screen calls each one
 * with the same T.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.View.Cadastros;
using Single.View.Fiscal;
using Single.ViewModel;
using System;
using System.Windows.Controls;

namespace Single.Factory
{
    /// <summary>
    /// Has no fields and no instance members. It is used only through its two static methods, and
    /// both look up by the same DTO types, so a new DTO needs a branch in each method to get both a
    /// page and a view model.
    /// </summary>
    public class PageFactory
    {
        /// <summary>
        /// The where clause limits T to EntityDTO subclasses with a parameterless constructor, so a
        /// non-DTO type fails at compile time instead of falling through to null. Matching is by
        /// exact type equality, not assignability, so a class derived from a listed DTO does not
        /// match its parent's branch and ends at null. Every page is built with the same
        /// constructor argument, true.
        /// </summary>
        public static Page? GetPage<T>() where T : Dominio.DTO.EntityDTO, new()
        {
            // Each branch builds a new page object. Nothing is cached here, so two calls with the
            // same T give two separate page instances.
            if (typeof(T) == typeof(Dominio.DTO.ClienteDTO))
                return new CadastroCliente(true);

            if (typeof(T) == typeof(Dominio.DTO.AdministradoraDTO))
                return new CadastroAdministradora(true);

            if (typeof(T) == typeof(Dominio.DTO.FornecedorDTO))
                return new CadastroFornecedor(true);

            if (typeof(T) == typeof(Dominio.DTO.FuncionarioDTO))
                return new CadastroFuncionario(true);

            if (typeof(T) == typeof(Dominio.DTO.SocioDTO))
                return new CadastroSocio(true);

            // EmpresaDTO maps to a page in View.Gerencial, written with its full namespace because
            // that namespace is not among the using directives.
            if (typeof(T) == typeof(Dominio.DTO.EmpresaDTO))
                return new View.Gerencial.CadastroEmpresa(true);

            if (typeof(T) == typeof(Dominio.DTO.BemDTO))
                return new CadastroBem(true);

            if (typeof(T) == typeof(Dominio.DTO.CarteiraDTO))
                return new CadastroCarteira(true);

            if (typeof(T) == typeof(Dominio.DTO.CarteiraBancariaDTO))
                return new CadastroCarteiraBancaria(true);

            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoFiscalProdutoDTO))
                return new CadastroConfiguracaoFiscalProduto(true);

            if (typeof(T) == typeof(Dominio.DTO.ContaBancariaDTO))
                return new CadastroContaBancaria(true);

            if (typeof(T) == typeof(Dominio.DTO.EstoqueDTO))
                return new CadastroEstoque(true);

            if (typeof(T) == typeof(Dominio.DTO.FormaPagamentoDTO))
                return new CadastroFormaPagamento(true);

            if (typeof(T) == typeof(Dominio.DTO.NaturezaOperacaoDTO))
                return new CadastroNaturezaOperacao(true);

            if (typeof(T) == typeof(Dominio.DTO.NaturezaTituloDTO))
                return new CadastroNaturezaTitulo(true);

            if (typeof(T) == typeof(Dominio.DTO.NaturezaServicoDTO))
                return new CadastroNaturezaServico(true);

            // Each DTO appears in only one branch, so the order of branches changes only how many
            // comparisons run. For example, GetPage<ProdutoDTO>() fails the sixteen checks above
            // and matches this seventeenth branch.
            if (typeof(T) == typeof(Dominio.DTO.ProdutoDTO))
                return new CadastroProduto(true);

            if (typeof(T) == typeof(Dominio.DTO.SerieDocumentoFiscalDTO))
                return new CadastroSerieDocumentoFiscal(true);

            if (typeof(T) == typeof(Dominio.DTO.TipoLancamentoFinanceiroDTO))
                return new CadastroTipoLancamentoFinanceiro(true);

            if (typeof(T) == typeof(Dominio.DTO.TipoPagamentoDTO))
                return new CadastroTipoPagamento(true);

            if (typeof(T) == typeof(Dominio.DTO.TributacaoICMSDTO))
                return new CadastroTributacaoICMS(true);

            if (typeof(T) == typeof(Dominio.DTO.TributacaoPISCOFINSDTO))
                return new CadastroTributacaoPISCOFINS(true);

            if (typeof(T) == typeof(Dominio.DTO.TributacaoIPIDTO))
                return new CadastroTributacaoIPI(true);

            // The financial screens below are named through View.Financeiro, which is not
            // imported. LancamentoFinanceiro and Titulo here are page types, even though their
            // names match the stems of their DTOs.
            if (typeof(T) == typeof(Dominio.DTO.LancamentoFinanceiroDTO))
                return new View.Financeiro.LancamentoFinanceiro(true);

            if (typeof(T) == typeof(Dominio.DTO.TituloDTO))
                return new View.Financeiro.Titulo(true);

            if (typeof(T) == typeof(Dominio.DTO.TransferenciaDTO))
                return new View.Financeiro.CadastroTransferencia(true);

            if (typeof(T) == typeof(Dominio.DTO.ContratoDTO))
                return new View.Servicos.CadastroContrato(true);

            // The configuration screens from here on come from View.Configuracoes and are also
            // written with the full namespace.
            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoBoletoDTO))
                return new View.Configuracoes.CadastroConfiguracaoBoleto(true);

            if (typeof(T) == typeof(Dominio.DTO.MovimentoDTO))
                return new View.Movimentos.Movimento(true);

            if (typeof(T) == typeof(Dominio.DTO.ServicoDTO))
                return new View.Servicos.Servico(true);

            if (typeof(T) == typeof(Dominio.DTO.CartaoCorporativoDTO))
                return new View.Financeiro.CadastroCartaoCorporativo(true);

            // ConfiguracaoNfseDTO and ConfiguracaoNfeDTO get pages here, but GetViewModel has no
            // branch for either. For these two types this method returns a page while GetViewModel
            // returns null.
            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoNfseDTO))
                return new View.Configuracoes.ConfiguracaoNfse(true);

            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoNfeDTO))
                return new View.Configuracoes.ConfiguracaoNfe(true);

            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoPdvDTO))
                return new View.Configuracoes.CadastroConfiguracaoPdv(true);

            if (typeof(T) == typeof(Dominio.DTO.CartaoDTO))
                return new View.Cadastros.CadastroCartao(true);

            if (typeof(T) == typeof(Dominio.DTO.PerfilUsuarioDTO))
                return new View.Configuracoes.CadastroPerfilUsuario(true);

            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoEmailDTO))
                return new View.Configuracoes.CadastroConfiguracaoEmail(true);

            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoPixDTO))
                return new View.Configuracoes.ConfiguracaoPix(true);

            if (typeof(T) == typeof(Dominio.DTO.GrupoEmpresarialDTO))
                return new View.Cadastros.CadastroGrupoEmpresarial(true);

            if (typeof(T) == typeof(Dominio.DTO.RelatorioDTO))
                return new View.Cadastros.CadastroRelatorio(true);

            if (typeof(T) == typeof(Dominio.DTO.TemplateEmailDTO))
                return new View.Cadastros.CadastroTemplateEmail(true);

            if (typeof(T) == typeof(Dominio.DTO.ReajusteICMSDTO))
                return new View.Fiscal.ReajusteICMS(true);

            // NcmDTO is tested last. Like every other branch, its position affects only how many
            // comparisons come before a match.
            if (typeof(T) == typeof(Dominio.DTO.NcmDTO))
                return new CadastroNcm(true);

            // Reached for any EntityDTO type without a screen. Callers must
            // check for null before showing the page.
            return null;
        }

        /// <summary>
        /// Picks App.Current.ServicesDialog when dialog is true and App.Current.Services otherwise,
        /// so the flag chooses which container's registrations answer the request. Whether a fresh
        /// or shared instance comes back depends on how the type was registered in that provider.
        /// Callers can get null in three cases: T has no branch, the chosen provider is null (the
        /// ?. stops the call), or the view model is not registered there, since GetService&lt;T&gt;
        /// returns null for unregistered types.
        /// </summary>
        public static ViewModelBase? GetViewModel<T>(bool dialog) where T : Dominio.DTO.EntityDTO, new()
        {
            // Example: GetViewModel<ClienteDTO>(true) evaluates
            // App.Current.ServicesDialog?.GetService<CadastroClienteViewModel>(). If
            // ServicesDialog is null the whole expression is null, and Services is not tried as a
            // fallback.
            if (typeof(T) == typeof(Dominio.DTO.ClienteDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroClienteViewModel>() : App.Current.Services?.GetService<CadastroClienteViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.AdministradoraDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroAdministradoraViewModel>() : App.Current.Services?.GetService<CadastroAdministradoraViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.FornecedorDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroFornecedorViewModel>() : App.Current.Services?.GetService<CadastroFornecedorViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.FuncionarioDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroFuncionarioViewModel>() : App.Current.Services?.GetService<CadastroFuncionarioViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.SocioDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroSocioViewModel>() : App.Current.Services?.GetService<CadastroSocioViewModel>();

            // This is the only branch that ignores dialog. It always asks App.Current.Services, so
            // passing true still returns whatever the main provider has registered for
            // CadastroEmpresaViewModel.
            if (typeof(T) == typeof(Dominio.DTO.EmpresaDTO))
                return App.Current.Services?.GetService<CadastroEmpresaViewModel>();

            // The view model type is written with its full Single.ViewModel path. Otherwise the
            // branch makes the same dialog choice as the others.
            if (typeof(T) == typeof(Dominio.DTO.GrupoEmpresarialDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<Single.ViewModel.CadastroGrupoEmpresarialViewModel>() : App.Current.Services?.GetService<Single.ViewModel.CadastroGrupoEmpresarialViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.BemDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroBemViewModel>() : App.Current.Services?.GetService<CadastroBemViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.CarteiraDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroCarteiraViewModel>() : App.Current.Services?.GetService<CadastroCarteiraViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.CarteiraBancariaDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroCarteiraBancariaViewModel>() : App.Current.Services?.GetService<CadastroCarteiraBancariaViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoFiscalProdutoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroConfiguracaoFiscalProdutoViewModel>() : App.Current.Services?.GetService<CadastroConfiguracaoFiscalProdutoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.ContaBancariaDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroContaBancariaViewModel>() : App.Current.Services?.GetService<CadastroContaBancariaViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.EstoqueDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroEstoqueViewModel>() : App.Current.Services?.GetService<CadastroEstoqueViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.FormaPagamentoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroFormaPagamentoViewModel>() : App.Current.Services?.GetService<CadastroFormaPagamentoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.NaturezaOperacaoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroNaturezaOperacaoViewModel>() : App.Current.Services?.GetService<CadastroNaturezaOperacaoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.NaturezaTituloDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroNaturezaTituloViewModel>() : App.Current.Services?.GetService<CadastroNaturezaTituloViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.NaturezaServicoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroNaturezaServicoViewModel>() : App.Current.Services?.GetService<CadastroNaturezaServicoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.ProdutoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroProdutoViewModel>() : App.Current.Services?.GetService<CadastroProdutoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.SerieDocumentoFiscalDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroSerieDocumentoFiscalViewModel>() : App.Current.Services?.GetService<CadastroSerieDocumentoFiscalViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.TipoLancamentoFinanceiroDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroTipoLancamentoFinanceiroViewModel>() : App.Current.Services?.GetService<CadastroTipoLancamentoFinanceiroViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.TipoPagamentoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroTipoPagamentoViewModel>() : App.Current.Services?.GetService<CadastroTipoPagamentoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.TributacaoICMSDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroTributacaoICMSViewModel>() : App.Current.Services?.GetService<CadastroTributacaoICMSViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.TributacaoPISCOFINSDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroTributacaoPISCOFINSViewModel>() : App.Current.Services?.GetService<CadastroTributacaoPISCOFINSViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.TributacaoIPIDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroTributacaoIPIViewModel>() : App.Current.Services?.GetService<CadastroTributacaoIPIViewModel>();

            // From here the branch order differs from GetPage: TituloDTO comes before
            // LancamentoFinanceiroDTO, and NcmDTO sits mid-list. Since each type is tested once
            // and matching is exact, the order changes nothing about which view model is returned.
            if (typeof(T) == typeof(Dominio.DTO.TituloDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<TituloViewModel>() : App.Current.Services?.GetService<TituloViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.LancamentoFinanceiroDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<LancamentoFinanceiroViewModel>() : App.Current.Services?.GetService<LancamentoFinanceiroViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.TransferenciaDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroTransferenciaViewModel>() : App.Current.Services?.GetService<CadastroTransferenciaViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.ContratoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroContratoViewModel>() : App.Current.Services?.GetService<CadastroContratoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoBoletoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroConfiguracaoBoletoViewModel>() : App.Current.Services?.GetService<CadastroConfiguracaoBoletoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.MovimentoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<MovimentoViewModel>() : App.Current.Services?.GetService<MovimentoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.ServicoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<ServicoViewModel>() : App.Current.Services?.GetService<ServicoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.NcmDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroNcmViewModel>() : App.Current.Services?.GetService<CadastroNcmViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.CartaoCorporativoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroCartaoCorporativoViewModel>() : App.Current.Services?.GetService<CadastroCartaoCorporativoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoPdvDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroConfiguracaoPdvViewModel>() : App.Current.Services?.GetService<CadastroConfiguracaoPdvViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.CartaoDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroCartaoViewModel>() : App.Current.Services?.GetService<CadastroCartaoViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoEmailDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroConfiguracaoEmailViewModel>() : App.Current.Services?.GetService<CadastroConfiguracaoEmailViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.PerfilUsuarioDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroPerfilUsuarioViewModel>() : App.Current.Services?.GetService<CadastroPerfilUsuarioViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.ConfiguracaoPixDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<ConfiguracaoPixViewModel>() : App.Current.Services?.GetService<ConfiguracaoPixViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.RelatorioDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroRelatorioViewModel>() : App.Current.Services?.GetService<CadastroRelatorioViewModel>();

            if (typeof(T) == typeof(Dominio.DTO.TemplateEmailDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<CadastroTemplateEmailViewModel>() : App.Current.Services?.GetService<CadastroTemplateEmailViewModel>();

            // Each resolved view model is returned as ViewModelBase, so callers must cast to the
            // concrete type to reach members specific to that screen.
            if (typeof(T) == typeof(Dominio.DTO.ReajusteICMSDTO))
                return dialog ? App.Current.ServicesDialog?.GetService<ReajusteICMSViewModel>() : App.Current.Services?.GetService<ReajusteICMSViewModel>();

            // Reached for any T without a branch above, including ConfiguracaoNfseDTO and
            // ConfiguracaoNfeDTO. The result is then null whatever the dialog flag is, and neither
            // provider is consulted.
            return null;
        }
    }
}
