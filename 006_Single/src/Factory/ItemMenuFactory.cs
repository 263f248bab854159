/*
 * Builds the navigation menus as lists of ItemMenuGroup, each holding ItemMenu entries. Each entry
 * is enabled by checking a "Module|SubModule|View" permission key against the session, and entries
 * whose Page the user saved as a shortcut are flagged. GetItems sends a Modules value to one
 * private builder. The shortcut module runs every other builder and keeps only the entries that
 * match a saved shortcut. Each builder creates new lists and items on every call, so nothing is
 * cached or shared between calls. Called with a null session, the same builders also let
 * GetItemMenuFromType find a view model's menu entry, next to a type-to-XAML-path table and a
 * page-to-icon-path mapping that reads the current session's theme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Extensions;
using Single.Helper;
using Single.ModelView;
using Single.Services;
using Single.ViewModel;

namespace Single.Factory
{
    /// <summary>
    /// Holds no state: every member is static and works only from its arguments, plus SessionHelper
    /// for the icon theme. Callers can change the returned lists freely without affecting later
    /// calls.
    /// </summary>
    public class ItemMenuFactory
    {
        /// <summary>
        /// Returns the menu groups for one module, built for the given session. A null session is
        /// accepted: every builder then marks all items disabled and skips the shortcut flagging.
        /// </summary>
        public static List<ItemMenuGroup> GetItems(Modules modulo, ISessionService? session)
        {
            // Modules.Estoque is served by the Produtos builder. Modules.Nenhum, and any value not
            // listed here, get a new empty list instead of an exception.
            return modulo switch
            {
                Modules.Nenhum => new List<ItemMenuGroup>(),
                Modules.Atalho => Atalhos(session),
                Modules.Cadastros => Cadastros(session),
                Modules.Configuracoes => Configuracoes(session),
                Modules.Estoque => Produtos(session),
                Modules.Financeiro => Financeiro(session),
                Modules.Fiscal => Fiscal(session),
                Modules.Movimento => Movimentos(session),
                Modules.Relatorios => Relatorios(session),
                Modules.Servicos => Servicos(session),
                _ => new List<ItemMenuGroup>()
            };
        }

        /// <summary>
        /// Builds the shortcut menu by regrouping items from all eight other builders under their
        /// module's description. A group is created only for a module that has at least one item
        /// whose Page matches a saved shortcut.
        /// </summary>
        private static List<ItemMenuGroup> Atalhos(ISessionService? session)
        {
            // Stays empty, and is returned as is, when the session has no shortcut list.
            var itemMenuGroup = new List<ItemMenuGroup>();

            // A null session, user, settings or Shortcuts list skips all work. An empty Shortcuts
            // list passes this check, but no item can match it, so the result is still empty.
            if (session?.Usuario?.UserSettings?.Shortcuts != null)
            {
                // Each builder runs with the real session, so the items already carry IsEnabled
                // and an Atalho value set by SetAtalhos. The filter compares the item's Page, cast
                // to int?, with each shortcut's Page. A matching item is kept whether or not the
                // user may open it, and a group with null Items counts as empty.
                var shorcutsCad = Cadastros(session).SelectMany(x => x.Items ?? new List<ItemMenu>()).Where(x => session.Usuario.UserSettings.Shortcuts.Any(y => y.Page == (int?)x.Page)).ToList();
                var shorcutsConfigs = Configuracoes(session).SelectMany(x => x.Items ?? new List<ItemMenu>()).Where(x => session.Usuario.UserSettings.Shortcuts.Any(y => y.Page == (int?)x.Page)).ToList();
                var shorcutsProd = Produtos(session).SelectMany(x => x.Items ?? new List<ItemMenu>()).Where(x => session.Usuario.UserSettings.Shortcuts.Any(y => y.Page == (int?)x.Page)).ToList();
                var shorcutsFin = Financeiro(session).SelectMany(x => x.Items ?? new List<ItemMenu>()).Where(x => session.Usuario.UserSettings.Shortcuts.Any(y => y.Page == (int?)x.Page)).ToList();
                var shorcutsFisc = Fiscal(session).SelectMany(x => x.Items ?? new List<ItemMenu>()).Where(x => session.Usuario.UserSettings.Shortcuts.Any(y => y.Page == (int?)x.Page)).ToList();
                var shorcutsMov = Movimentos(session).SelectMany(x => x.Items ?? new List<ItemMenu>()).Where(x => session.Usuario.UserSettings.Shortcuts.Any(y => y.Page == (int?)x.Page)).ToList();
                var shorcutsRel = Relatorios(session).SelectMany(x => x.Items ?? new List<ItemMenu>()).Where(x => session.Usuario.UserSettings.Shortcuts.Any(y => y.Page == (int?)x.Page)).ToList();
                var shorcutsServ = Servicos(session).SelectMany(x => x.Items ?? new List<ItemMenu>()).Where(x => session.Usuario.UserSettings.Shortcuts.Any(y => y.Page == (int?)x.Page)).ToList();

                // Groups are added in this fixed module order, not in the order of the shortcuts.
                // Example: shortcuts to Pages.Nfe and Pages.BuscaCliente give two groups, first
                // the Cadastros description with the BuscaCliente item, then the Movimento
                // description with the Nfe item.
                if (shorcutsCad.Count > 0)
                    itemMenuGroup.Add(new ItemMenuGroup { Descricao = Modules.Cadastros.GetDescriptionFromEnum(), Items = shorcutsCad.ToList() });
                if (shorcutsConfigs.Count > 0)
                    itemMenuGroup.Add(new ItemMenuGroup { Descricao = Modules.Configuracoes.GetDescriptionFromEnum(), Items = shorcutsConfigs.ToList() });
                if (shorcutsProd.Count > 0)
                    itemMenuGroup.Add(new ItemMenuGroup { Descricao = Modules.Estoque.GetDescriptionFromEnum(), Items = shorcutsProd.ToList() });
                if (shorcutsFin.Count > 0)
                    itemMenuGroup.Add(new ItemMenuGroup { Descricao = Modules.Financeiro.GetDescriptionFromEnum(), Items = shorcutsFin.ToList() });
                if (shorcutsFisc.Count > 0)
                    itemMenuGroup.Add(new ItemMenuGroup { Descricao = Modules.Fiscal.GetDescriptionFromEnum(), Items = shorcutsFisc.ToList() });
                if (shorcutsMov.Count > 0)
                    itemMenuGroup.Add(new ItemMenuGroup { Descricao = Modules.Movimento.GetDescriptionFromEnum(), Items = shorcutsMov.ToList() });
                if (shorcutsRel.Count > 0)
                    itemMenuGroup.Add(new ItemMenuGroup { Descricao = Modules.Relatorios.GetDescriptionFromEnum(), Items = shorcutsRel.ToList() });
                if (shorcutsServ.Count > 0)
                    itemMenuGroup.Add(new ItemMenuGroup { Descricao = Modules.Servicos.GetDescriptionFromEnum(), Items = shorcutsServ.ToList() });
            }
                

            return itemMenuGroup;
        }

        /// <summary>
        /// Sets Atalho in place on every item of every group, overwriting any earlier value. It
        /// becomes true only when some saved shortcut has the same Page as the item. Each builder
        /// calls this as its last step, after all of its groups exist.
        /// </summary>
        private static void SetAtalhos(List<ItemMenuGroup> items, ISessionService? session)
        {
            // Groups whose Items is null contribute nothing, which avoids a null reference in
            // SelectMany.
            foreach (var item in items.SelectMany(x => x.Items ?? new List<ItemMenu>()))
            {
                // The ?? false turns a missing session, user, settings or Shortcuts list into
                // false, so a later call can clear a flag that an earlier call set.
                item.Atalho = session?.Usuario?.UserSettings?.Shortcuts?.Any(x => x.Page == (int?)item.Page) ?? false;
            }
        }

        /// <summary>
        /// Builds the registration menu. Each item is enabled only when the session grants the
        /// permission key "Module|SubModule|View", built from the enum names, for example
        /// "Cadastros|Cliente|View". With a null session every item is disabled and no shortcut is
        /// marked.
        /// </summary>
        private static List<ItemMenuGroup> Cadastros(ISessionService? session)
        {
            // Filled in a fixed order of seven groups: Pessoas, Produtos, Financeiros,
            // Movimentação, Fiscal, Serviços, Relatórios.
            var itemMenuGroup = new List<ItemMenuGroup>();

            // PESSOAS
            var groupPessoa = new ItemMenuGroup()
            {
                Descricao = "Pessoas",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.Cliente, Modulo = Modules.Cadastros, Page = Pages.BuscaCliente, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Cliente}|View") ?? false },
                    new() { SubModule = SubModules.Fornecedor, Modulo = Modules.Cadastros, Page = Pages.BuscaFornecedor, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Fornecedor}|View") ?? false },
                    new() { SubModule = SubModules.Funcionario, Modulo = Modules.Cadastros, Page = Pages.BuscaFuncionario, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Funcionario}|View") ?? false },
                    new() { SubModule = SubModules.Socio, Modulo = Modules.Cadastros, Page = Pages.BuscaSocio, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Socio}|View") ?? false },
                    new() { SubModule = SubModules.Administradora, Modulo = Modules.Cadastros, Page = Pages.BuscaAdministradora, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Administradora}|View") ?? false },
                }
            };
            // IsSelected is true exactly when no item in the group is enabled. Example: a session
            // granting none of the five Pessoas keys gives true, while granting only
            // "Cadastros|Cliente|View" gives false. Only this builder sets IsSelected; the other
            // builders leave it at its default.
            groupPessoa.IsSelected = groupPessoa.Items.All(x => !x.IsEnabled);
            itemMenuGroup.Add(groupPessoa);

            // PRODUTOS
            var groupProduto = new ItemMenuGroup()
            {
                Descricao = "Produtos",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.Produto, Modulo = Modules.Cadastros, Page = Pages.BuscaProduto, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Produto}|View") ?? false },
                    new() { SubModule = SubModules.Servico, Modulo = Modules.Cadastros, Page = Pages.BuscaSocio, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Servico}|View") ?? false },
                    new() { SubModule = SubModules.Estoque, Modulo = Modules.Cadastros, Page = Pages.BuscaEstoque, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Estoque}|View") ?? false },
                    new() { SubModule = SubModules.Patrimonio, Modulo = Modules.Cadastros, Page = Pages.BuscaBem, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Patrimonio}|View") ?? false },
                }
            };
            // Same rule as for Pessoas, applied to the four product-related items.
            groupProduto.IsSelected = groupProduto.Items.All(x => !x.IsEnabled);
            itemMenuGroup.Add(groupProduto);

            // FINANCEIROS
            var groupFinanceiro = new ItemMenuGroup()
            {
                Descricao = "Financeiros",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.NaturezaTitulo, Modulo = Modules.Cadastros, Page = Pages.BuscaNaturezaTitulo, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.NaturezaTitulo}|View") ?? false },
                    new() { SubModule = SubModules.TipoLancamentoFinanceiro, Modulo = Modules.Cadastros, Page = Pages.BuscaTipoLancamentoFinanceiro, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.TipoLancamentoFinanceiro}|View") ?? false },
                    new() { SubModule = SubModules.Carteira, Modulo = Modules.Cadastros, Page = Pages.BuscaCarteira, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Carteira}|View") ?? false },
                    new() { SubModule = SubModules.ContaBancaria, Modulo = Modules.Cadastros, Page = Pages.BuscaContaBancaria, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.ContaBancaria}|View") ?? false },
                    new() { SubModule = SubModules.CarteiraBancaria, Modulo = Modules.Cadastros, Page = Pages.BuscaCarteiraBancaria, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.CarteiraBancaria}|View") ?? false },
                }
            };
            // Same rule, applied to the five financial registration items.
            groupFinanceiro.IsSelected = groupFinanceiro.Items.All(x => !x.IsEnabled);
            itemMenuGroup.Add(groupFinanceiro);

            // MOVIMENTAÇÃO
            var groupMov = new ItemMenuGroup()
            {
                Descricao = "Movimentação",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.NaturezaOperacao, Modulo = Modules.Cadastros, Page = Pages.BuscaNaturezaOperacao, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.NaturezaOperacao}|View") ?? false },
                    new() { SubModule = SubModules.FormaPagamento, Modulo = Modules.Cadastros, Page = Pages.BuscaFormaPagamento, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.FormaPagamento}|View") ?? false },
                    new() { SubModule = SubModules.TipoPagamento, Modulo = Modules.Cadastros, Page = Pages.BuscaTipoPagamento, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.TipoPagamento}|View") ?? false },
                    new() { SubModule = SubModules.Cartao, Modulo = Modules.Cadastros, Page = Pages.BuscaCartao, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Cartao}|View") ?? false },
                }
            };
            // Same rule, applied to the four movement-related items.
            groupMov.IsSelected = groupMov.Items.All(x => !x.IsEnabled);
            itemMenuGroup.Add(groupMov);

            // Holds five permission-checked tax items. A sixth, unchecked item may be appended
            // below before the group's IsSelected is computed.
            var groupFisc = new ItemMenuGroup()
            {
                Descricao = "Fiscal",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.TributacaoICMS, Modulo = Modules.Cadastros, Page = Pages.BuscaTributacaoICMS, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.TributacaoICMS}|View") ?? false },
                    new() { SubModule = SubModules.TributacaoPIS, Modulo = Modules.Cadastros, Page = Pages.BuscaTributacaoPISCOFINS, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.TributacaoPIS}|View") ?? false },
                    new() { SubModule = SubModules.TributacaoIPI, Modulo = Modules.Cadastros, Page = Pages.BuscaTributacaoIPI, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.TributacaoIPI}|View") ?? false },
                    new() { SubModule = SubModules.RelacionamentoCFOP, Modulo = Modules.Cadastros, Page = Pages.BuscaConfiguracaoFiscalProduto, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.RelacionamentoCFOP}|View") ?? false },
                    new() { SubModule = SubModules.Serie, Modulo = Modules.Cadastros, Page = Pages.BuscaSerieDocumentoFiscal, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Serie}|View") ?? false },
                }
            };
            // Adds the NCM search item only when a session exists and its user's
            // SuperUserOrSuporte returns true. A null user makes the ?. chain yield null, which is
            // not equal to true, so the item is skipped. With a null session, as in
            // GetItemMenuFromType, this item never exists.
            if (session != null && session.Usuario?.SuperUserOrSuporte() == true) 
            {
                // This entry checks no permission key, uses SubModules.None and does not set
                // IsEnabled in its initializer.
                groupFisc.Items.Add(new() { SubModule = SubModules.None, Modulo = Modules.Cadastros, Page = Pages.BuscaNcm, Atalho = true });
            }
            // Computed after the optional NCM append, so that item also counts in the "no item
            // enabled" test.
            groupFisc.IsSelected = groupFisc.Items.All(x => !x.IsEnabled);
            itemMenuGroup.Add(groupFisc);

            // SERVIÇOS
            var groupServico = new ItemMenuGroup()
            {
                Descricao = "Serviços",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.NaturezaServico, Modulo = Modules.Cadastros, Page = Pages.BuscaNaturezaServico, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.NaturezaServico}|View") ?? false },
                }
            };
            // With a single item, IsSelected here simply mirrors whether
            // "Cadastros|NaturezaServico|View" is denied.
            groupServico.IsSelected = groupServico.Items.All(x => !x.IsEnabled);
            itemMenuGroup.Add(groupServico);

            // RELATORIO
            var groupRelatorio = new ItemMenuGroup()
            {
                Descricao = "Relatórios",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.BuscaTemplateEmail, Modulo = Modules.Cadastros, Page = Pages.BuscaTemplateEmail, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.BuscaTemplateEmail}|View") ?? false },
                    new() { SubModule = SubModules.Relatorios, Modulo = Modules.Cadastros, Page = Pages.BuscaRelatorio, IsEnabled = session?.CanAcaoUsuario($"{Modules.Cadastros}|{SubModules.Relatorios}|View") ?? false },
                }
            };
            // Same rule, applied to the e-mail template and report registration items.
            groupRelatorio.IsSelected = groupRelatorio.Items.All(x => !x.IsEnabled);
            itemMenuGroup.Add(groupRelatorio);

            // Runs only after every group, including the optional NCM item, has been added, so all
            // items get their Atalho value. With a null session it is skipped, and Atalho stays as
            // the initializers left it.
            if(session != null)
                SetAtalhos(itemMenuGroup, session);

            // Returns seven groups, or the same seven with one extra Fiscal item for a super user
            // or support user.
            return itemMenuGroup;
        }

        /// <summary>
        /// Builds a single "Configurações" group. SubModules.Pdv appears on two items with
        /// different pages, so both check "Configuracoes|Pdv|View" and are enabled or disabled
        /// together. The last two items set no Page, so GetImageSourceFromPage and the shortcut
        /// matching see the item's default Page for them.
        /// </summary>
        private static List<ItemMenuGroup> Configuracoes(ISessionService? session)
        {
            var itemMenuGroup = new List<ItemMenuGroup>();

            var groupConfiguracoes = new ItemMenuGroup()
            {
                Descricao = "Configurações",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.Boleto, Modulo = Modules.Configuracoes, Page = Pages.BuscaConfiguracaoBoleto, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.Boleto}|View") ?? false },
                    new() { SubModule = SubModules.NFe, Modulo = Modules.Configuracoes, Page = Pages.ConfiguracaoNfe, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.NFe}|View") ?? false },
                    new() { SubModule = SubModules.NFSe, Modulo = Modules.Configuracoes, Page = Pages.ConfiguracaoNfse, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.NFSe}|View") ?? false },
                    new() { SubModule = SubModules.Financeira, Modulo = Modules.Configuracoes, Page = Pages.ConfiguracaoFinanceira, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.Financeira}|View") ?? false },
                    new() { SubModule = SubModules.Email, Modulo = Modules.Configuracoes, Page = Pages.BuscaConfiguracaoEmail, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.Email}|View") ?? false },
                    new() { SubModule = SubModules.Pdv, Modulo = Modules.Configuracoes, Page = Pages.BuscaConfiguracaoPdv, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.Pdv}|View") ?? false },
                    new() { SubModule = SubModules.Pix, Modulo = Modules.Configuracoes, Page = Pages.ConfiguracaoPix, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.Pix}|View") ?? false },
                    new() { SubModule = SubModules.PerfilUsuario, Modulo = Modules.Configuracoes, Page = Pages.BuscaPerfilUsuario, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.PerfilUsuario}|View") ?? false },
                    new() { SubModule = SubModules.Usuario, Modulo = Modules.Configuracoes, Page = Pages.GerenciamentoUsuario, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.Usuario}|View") ?? false },
                    new() { SubModule = SubModules.Pdv, Modulo = Modules.Configuracoes, Page = Pages.GerenciamentoPdv, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.Pdv}|View") ?? false },
                    new() { SubModule = SubModules.Empresas, Modulo = Modules.Configuracoes, Page = Pages.Empresa, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.Empresas}|View") ?? false },
                    new() { SubModule = SubModules.EsqueceuSenha, Modulo = Modules.Configuracoes, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.EsqueceuSenha}|View") ?? false },
                    new() { SubModule = SubModules.CertificadosDigitais, Modulo = Modules.Configuracoes, IsEnabled = session?.CanAcaoUsuario($"{Modules.Configuracoes}|{SubModules.CertificadosDigitais}|View") ?? false },
                }
            };
            // IsSelected is not computed here, unlike the groups built by Cadastros.
            itemMenuGroup.Add(groupConfiguracoes);

            // Marks shortcuts for this module's items, as in the other builders.
            if (session != null)
                SetAtalhos(itemMenuGroup, session);

            return itemMenuGroup;
        }

        /// <summary>
        /// Serves Modules.Estoque through GetItems. Its single item checks "Estoque|Estoque|View",
        /// a different key from the Cadastros stock item, which checks "Cadastros|Estoque|View".
        /// The user's permissions can therefore enable one and not the other.
        /// </summary>
        private static List<ItemMenuGroup> Produtos(ISessionService? session)
        {
            var itemMenuGroup = new List<ItemMenuGroup>();

            var groupEstoque = new ItemMenuGroup()
            {
                Descricao = "Estoque",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.Estoque, Modulo = Modules.Estoque, Page = Pages.Estoques, IsEnabled = session?.CanAcaoUsuario($"{Modules.Estoque}|{SubModules.Estoque}|View") ?? false },
                }
            };
            // A single group with one item; IsSelected is left unset.
            itemMenuGroup.Add(groupEstoque);

            if (session != null)
                SetAtalhos(itemMenuGroup, session);

            return itemMenuGroup;
        }

        /// <summary>
        /// Builds four groups in order: Títulos, Boletos, Lançamentos and Cartão Corporativo. The
        /// Boleto item here checks "Financeiro|Boleto|View", while the configuration item for the
        /// same submodule checks "Configuracoes|Boleto|View", so the two are granted separately.
        /// </summary>
        private static List<ItemMenuGroup> Financeiro(ISessionService? session)
        {
            var itemMenuGroup = new List<ItemMenuGroup>();

            var groupTitulo = new ItemMenuGroup()
            {
                Descricao = "Títulos",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.Titulo, Modulo = Modules.Financeiro, Page = Pages.FluxoTitulo, IsEnabled = session?.CanAcaoUsuario($"{Modules.Financeiro}|{SubModules.Titulo}|View") ?? false },
                    new() { SubModule = SubModules.Faturamento, Modulo = Modules.Financeiro, Page = Pages.FaturamentoTitulo, IsEnabled = session?.CanAcaoUsuario($"{Modules.Financeiro}|{SubModules.Faturamento}|View") ?? false },
                    new() { SubModule = SubModules.BaixaTitulo, Modulo = Modules.Financeiro, Page = Pages.FluxoBaixaTitulo, IsEnabled = session?.CanAcaoUsuario($"{Modules.Financeiro}|{SubModules.BaixaTitulo}|View") ?? false },

                }
            };
            // Títulos covers the title flow, invoicing and settlement pages, each with its own
            // key.
            itemMenuGroup.Add(groupTitulo);

            var groupBoleto = new ItemMenuGroup()
            {
                Descricao = "Boletos",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.Boleto, Modulo = Modules.Financeiro, Page = Pages.Boleto, IsEnabled = session?.CanAcaoUsuario($"{Modules.Financeiro}|{SubModules.Boleto}|View") ?? false },
                }
            };
            itemMenuGroup.Add(groupBoleto);

            var groupFinanceiro = new ItemMenuGroup()
            {
                Descricao = "Lançamentos",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.MovimentoFinanceiro, Modulo = Modules.Financeiro, Page = Pages.FluxoLancamentoFinanceiro, IsEnabled = session?.CanAcaoUsuario($"{Modules.Financeiro}|{SubModules.MovimentoFinanceiro}|View") ?? false },
                    new() { SubModule = SubModules.Transferencia, Modulo = Modules.Financeiro, Page = Pages.FluxoTransferencia, IsEnabled = session?.CanAcaoUsuario($"{Modules.Financeiro}|{SubModules.Transferencia}|View") ?? false },
                    new() { SubModule = SubModules.ConciliacaoBancaria, Modulo = Modules.Financeiro, Page = Pages.ConciliacaoBancaria, IsEnabled = session?.CanAcaoUsuario($"{Modules.Financeiro}|{SubModules.ConciliacaoBancaria}|View") ?? false },
                    new() { SubModule = SubModules.MutuoFinanceiro, Modulo = Modules.Financeiro, Page = Pages.MutuoFinanceiro, IsEnabled = session?.CanAcaoUsuario($"{Modules.Financeiro}|{SubModules.MutuoFinanceiro}|View") ?? false },
                }
            };
            // Lançamentos groups financial entries, transfers, bank reconciliation and loans under
            // separate "Financeiro|…|View" keys.
            itemMenuGroup.Add(groupFinanceiro);

            var groupCartao = new ItemMenuGroup()
            {
                Descricao = "Cartão Corporativo",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.CartaoCorporativo, Modulo = Modules.Financeiro, Page = Pages.BuscaCartaoCorporativo, IsEnabled = session?.CanAcaoUsuario($"{Modules.Financeiro}|{SubModules.CartaoCorporativo}|View") ?? false },
                    new() { SubModule = SubModules.FaturaCartao, Modulo = Modules.Financeiro, Page = Pages.FaturaCartaoCorporativo, IsEnabled = session?.CanAcaoUsuario($"{Modules.Financeiro}|{SubModules.FaturaCartao}|View") ?? false }
                }
            };
            itemMenuGroup.Add(groupCartao);

            // Shortcut flags are set across all four groups at once, after they are added.
            if(session != null)
                SetAtalhos(itemMenuGroup, session);

            return itemMenuGroup;
        }

        /// <summary>
        /// Builds one "Produto" group whose two items check "Fiscal|RelacionamentoICMS|View" and
        /// "Fiscal|ReajusteICMS|View". This module's ConfiguracaoFiscalProduto page differs from
        /// the Cadastros page BuscaConfiguracaoFiscalProduto.
        /// </summary>
        private static List<ItemMenuGroup> Fiscal(ISessionService? session)
        {
            var itemMenuGroup = new List<ItemMenuGroup>();

            var groupProduto = new ItemMenuGroup()
            {
                Descricao = "Produto",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.RelacionamentoICMS, Modulo = Modules.Fiscal, Page = Pages.ConfiguracaoFiscalProduto, IsEnabled = session?.CanAcaoUsuario($"{Modules.Fiscal}|{SubModules.RelacionamentoICMS}|View") ?? false },
                    new() { SubModule = SubModules.ReajusteICMS, Modulo = Modules.Fiscal, Page = Pages.ReajusteICMS, IsEnabled = session?.CanAcaoUsuario($"{Modules.Fiscal}|{SubModules.ReajusteICMS}|View") ?? false },
                }
            };
            itemMenuGroup.Add(groupProduto);

            if(session != null)
                SetAtalhos(itemMenuGroup, session);

            return itemMenuGroup;
        }

        /// <summary>
        /// Builds one group whose NFe item checks "Movimento|NFe|View". This is independent of the
        /// Configuracoes NFe item, which checks "Configuracoes|NFe|View".
        /// </summary>
        private static List<ItemMenuGroup> Movimentos(ISessionService? session)
        {
            var itemMenuGroup = new List<ItemMenuGroup>();

            var groupMovimentos = new ItemMenuGroup()
            {
                Descricao = "Movimentos",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.Movimento, Modulo = Modules.Movimento, Page = Pages.FluxoMovimento, IsEnabled = session?.CanAcaoUsuario($"{Modules.Movimento}|{SubModules.Movimento}|View") ?? false },
                    new() { SubModule = SubModules.NFe, Modulo = Modules.Movimento, Page = Pages.Nfe, IsEnabled = session?.CanAcaoUsuario($"{Modules.Movimento}|{SubModules.NFe}|View") ?? false },
                    new() { SubModule = SubModules.MDe, Modulo = Modules.Movimento, Page = Pages.ManifestacaoDestinatario, IsEnabled = session?.CanAcaoUsuario($"{Modules.Movimento}|{SubModules.MDe}|View") ?? false },
                }
            };
            itemMenuGroup.Add(groupMovimentos);

            if (session != null)
                SetAtalhos(itemMenuGroup, session);

            return itemMenuGroup;
        }

        /// <summary>
        /// Builds one group with two items. The MalaDireta item needs two conditions: the session's
        /// Empresa.MalaDireta flag must be true, and the user must hold
        /// "Relatorios|MalaDireta|View". If the flag is false or null, or Empresa or the session is
        /// null, the item is disabled without checking the permission. Only when the flag is true
        /// does the code call session directly, because the session is then known to be non-null.
        /// </summary>
        private static List<ItemMenuGroup> Relatorios(ISessionService? session)
        {
            var itemMenuGroup = new List<ItemMenuGroup>();

            var groupRelatorios = new ItemMenuGroup()
            {
                Descricao = "Relatórios",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.Relatorios, Modulo = Modules.Relatorios, Page = Pages.Relatorios, IsEnabled = session?.CanAcaoUsuario($"{Modules.Relatorios}|{SubModules.Relatorios}|View") ?? false },
                    new() { SubModule = SubModules.MalaDireta, Modulo = Modules.Relatorios, Page = Pages.MalaDireta, IsEnabled = session?.Empresa?.MalaDireta == true ? session.CanAcaoUsuario($"{Modules.Relatorios}|{SubModules.MalaDireta}|View") : false },
                }
            };
            // The group is added before shortcut flagging, so both items take part in it.
            itemMenuGroup.Add(groupRelatorios);

            if (session != null)
                SetAtalhos(itemMenuGroup, session);

            return itemMenuGroup;
        }

        /// <summary>
        /// Every item in both groups requires the session's Empresa.Servico flag to be true before
        /// its permission key is checked. Example: with Servico false, all four items are disabled
        /// even for a user who holds "Servicos|Contrato|View". The direct session call after the
        /// ternary runs only once the flag proved the session non-null.
        /// </summary>
        private static List<ItemMenuGroup> Servicos(ISessionService? session)
        {
            var itemMenuGroup = new List<ItemMenuGroup>();

            var groupServicos = new ItemMenuGroup()
            {
                Descricao = "Serviços",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.Servico, Modulo = Modules.Servicos, Page = Pages.FluxoServico, IsEnabled = session?.Empresa?.Servico == true ? session.CanAcaoUsuario($"{Modules.Servicos}|{SubModules.Servico}|View") : false },
                    new() { SubModule = SubModules.NFSe, Modulo = Modules.Servicos, Page = Pages.Nfse, IsEnabled = session?.Empresa?.Servico == true ? session.CanAcaoUsuario($"{Modules.Servicos}|{SubModules.NFSe}|View") : false },
                }
            };
            // The first group covers the service flow and the NFSe page.
            itemMenuGroup.Add(groupServicos);

            var groupContrato = new ItemMenuGroup()
            {
                Descricao = "Contratos",
                Items = new List<ItemMenu>
                {
                    new() { SubModule = SubModules.Contrato, Modulo = Modules.Servicos, Page = Pages.BuscaContrato, IsEnabled = session?.Empresa?.Servico == true ? session.CanAcaoUsuario($"{Modules.Servicos}|{SubModules.Contrato}|View") : false },
                    new() { SubModule = SubModules.Fatura, Modulo = Modules.Servicos, Page = Pages.Fatura, IsEnabled = session?.Empresa?.Servico == true ? session.CanAcaoUsuario($"{Modules.Servicos}|{SubModules.Fatura}|View") : false },
                }
            };
            // The second group covers contracts and invoices, under the same company gate.
            itemMenuGroup.Add(groupContrato);

            // Shortcut flags are set even on items the company gate disabled; Atalho and IsEnabled
            // are independent.
            if (session != null)
                SetAtalhos(itemMenuGroup, session);

            return itemMenuGroup;
        }

        /// <summary>
        /// Maps a page to a relative PNG icon path, "\Resources\" plus a folder-like name, plus
        /// "-branco" under the dark theme. Pages are grouped by area, and any page not listed falls
        /// back to the "cadastros" icon.
        /// </summary>
        public static string GetImageSourceFromPage(Pages? page)
        {
            string tema;
            // Both the leading and trailing backslashes are part of the result, so every returned
            // path starts with "\Resources\".
            string diretorio = "\\Resources\\";
            string subDir;

            // The switch takes the nullable value directly; a null page matches no case and
            // reaches default.
            switch (page)
            {
                case Pages.BuscaCliente:
                case Pages.BuscaFornecedor:
                case Pages.BuscaFuncionario:
                case Pages.BuscaSocio:
                case Pages.BuscaProduto:
                case Pages.BuscaEstoque:
                case Pages.BuscaTipoLancamentoFinanceiro:
                case Pages.BuscaNaturezaTitulo:
                case Pages.BuscaCarteira:
                case Pages.BuscaContaBancaria:
                case Pages.BuscaCarteiraBancaria:
                case Pages.BuscaNaturezaOperacao:
                case Pages.BuscaFormaPagamento:
                case Pages.BuscaTipoPagamento:
                case Pages.BuscaTributacaoICMS:
                case Pages.BuscaTributacaoIPI:
                case Pages.BuscaTributacaoPISCOFINS:
                case Pages.BuscaConfiguracaoFiscalProduto:
                case Pages.BuscaSerieDocumentoFiscal:
                case Pages.BuscaBem:
                case Pages.BuscaNaturezaServico:
                    // Registration-search pages share one icon.
                    // Pages.BuscaConfiguracaoFiscalProduto is here, separate from the Fiscal
                    // module's ConfiguracaoFiscalProduto below.
                    subDir = "cadastros";
                    break;
                case Pages.FluxoTitulo:
                case Pages.FaturamentoTitulo:
                case Pages.FluxoLancamentoFinanceiro:
                case Pages.BuscaConfiguracaoBoleto:
                case Pages.Boleto:
                case Pages.FluxoTransferencia:
                case Pages.FluxoBaixaTitulo:
                case Pages.MutuoFinanceiro:
                    // BuscaConfiguracaoBoleto is a Configuracoes menu page but gets the financial
                    // icon here.
                    subDir = "financeiro";
                    break;
                case Pages.FluxoMovimento:
                case Pages.Nfe:
                case Pages.ManifestacaoDestinatario:
                    subDir = "movimentos";
                    break;
                case Pages.GerenciamentoUsuario:
                case Pages.ConfiguracaoNfe:
                case Pages.ConfiguracaoFinanceira:
                case Pages.Empresa:
                case Pages.BuscaConfiguracaoEmail:
                    // Only these five configuration pages get this icon. Other configuration
                    // pages, such as ConfiguracaoNfse, ConfiguracaoPix or BuscaPerfilUsuario, fall
                    // to default.
                    subDir = "configuracoes";
                    break;
                case Pages.BuscaContrato:
                case Pages.Fatura:
                case Pages.FluxoServico:
                    subDir = "servicos";
                    break;
                // The Fiscal module's product configuration page is the only one mapped to the
                // "fiscal" icon. ReajusteICMS is not listed, so it gets the default.
                case Pages.ConfiguracaoFiscalProduto:
                    subDir = "fiscal";
                    break;
                case Pages.Estoques:
                    subDir = "estoque";
                    break;
                // Dashboard and PainelControle have their own icons, although none of the builders
                // in this class creates items for them.
                case Pages.Dashboard:
                    subDir = "dashboard";
                    break;
                case Pages.PainelControle:
                    subDir = "painelcontrole";
                    break;
                // Covers null and every unlisted page, for example Pages.Nfse, Pages.Relatorios or
                // Pages.BuscaCartao, all of which get "\Resources\cadastros.png" or its dark
                // variant.
                default:
                    subDir = "cadastros";
                    break;
            }

            // The area name is appended directly after the trailing backslash, for example
            // "\Resources\movimentos".
            tema = diretorio + subDir;
            // The theme comes from the session SessionHelper returns, not from a parameter. The
            // "is true" pattern makes a null session, user or settings, or a null or false
            // DarkTheme, all mean the light variant with no suffix.
            tema += SessionHelper.GetSession()?.Usuario?.UserSettings?.DarkTheme is true ? "-branco" : string.Empty;

            // Example: Pages.Boleto with DarkTheme true gives "\Resources\financeiro-branco.png";
            // with the light theme it gives "\Resources\financeiro.png".
            return tema + ".png";
        }

        /// <summary>
        /// Finds the menu entry that represents a view-model type by rebuilding the module that
        /// contains it with a null session. It returns the first item with the matching Page, or
        /// null. Because the session is null, the returned item is always disabled and SetAtalhos
        /// is not run on it. It is also a new object, not one from an earlier GetItems result.
        /// </summary>
        public static ItemMenu? GetItemMenuFromType(Type type)
        {
            // Type equality is exact, so a subclass of a listed view model matches no branch and
            // ends in null.
            if (type == typeof(CadastroBemViewModel))
            {
                // Rebuilds the whole Cadastros menu just to pick one item. Without a session, the
                // super-user NCM item is never part of this list.
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaBem);
            }
            else if (type == typeof(CadastroCarteiraBancariaViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaCarteiraBancaria);
            }
            else if (type == typeof(CadastroCarteiraViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaCarteira);
            }
            else if (type == typeof(CadastroClienteViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaCliente);
            }
            else if (type == typeof(CadastroConfiguracaoBoletoViewModel))
            {
                // Configuration view models look in the Configuracoes builder, whose single group
                // contains BuscaConfiguracaoBoleto.
                return Configuracoes(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaConfiguracaoBoleto);
            }
            else if (type == typeof(CadastroConfiguracaoEmailViewModel))
            {
                return Configuracoes(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaConfiguracaoEmail);
            }
            else if (type == typeof(CadastroConfiguracaoFiscalProdutoViewModel))
            {
                // Resolves to the Cadastros registration page BuscaConfiguracaoFiscalProduto, not
                // to the Fiscal module's ConfiguracaoFiscalProduto page.
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaConfiguracaoFiscalProduto);
            }
            else if (type == typeof(CadastroContaBancariaViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaContaBancaria);
            }
            else if (type == typeof(CadastroEstoqueViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaEstoque);
            }
            else if (type == typeof(CadastroFormaPagamentoViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaFormaPagamento);
            }
            else if (type == typeof(CadastroFornecedorViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaFornecedor);
            }
            else if (type == typeof(CadastroFuncionarioViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaFuncionario);
            }
            else if (type == typeof(CadastroNaturezaOperacaoViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaNaturezaOperacao);
            }
            else if (type == typeof(CadastroNaturezaServicoViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaNaturezaServico);
            }
            else if (type == typeof(CadastroNaturezaTituloViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaNaturezaTitulo);
            }
            else if (type == typeof(CadastroProdutoViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaProduto);
            }
            else if (type == typeof(CadastroSerieDocumentoFiscalViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaSerieDocumentoFiscal);
            }
            else if (type == typeof(CadastroSocioViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaSocio);
            }
            else if (type == typeof(CadastroTipoLancamentoFinanceiroViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaTipoLancamentoFinanceiro);
            }
            else if (type == typeof(CadastroTipoPagamentoViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaTipoPagamento);
            }
            else if (type == typeof(CadastroTributacaoICMSViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaTributacaoICMS);
            }
            else if (type == typeof(CadastroTributacaoIPIViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaTributacaoIPI);
            }
            else if (type == typeof(CadastroTributacaoPISCOFINSViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaTributacaoPISCOFINS);
            }
            else if (type == typeof(ReajusteICMSViewModel))
            {
                // ReajusteICMSViewModel is the only type resolved through the Fiscal builder.
                return Fiscal(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.ReajusteICMS);
            }
            else if (type == typeof(LancamentoFinanceiroViewModel))
            {
                // Financial view models look in the Financeiro builder's four groups.
                return Financeiro(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.FluxoLancamentoFinanceiro);
            }
            else if (type == typeof(TituloViewModel))
            {
                // The title view model maps to the FluxoTitulo item, not to the invoicing or
                // settlement items in the same group.
                return Financeiro(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.FluxoTitulo);
            }
            else if (type == typeof(CadastroTransferenciaViewModel))
            {
                return Financeiro(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.FluxoTransferencia);
            }
            else if (type == typeof(CadastroCartaoCorporativoViewModel))
            {
                // Only the card registration page is mapped; the invoice page
                // FaturaCartaoCorporativo has no view-model branch here.
                return Financeiro(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaCartaoCorporativo);
            }
            else if (type == typeof(MovimentoViewModel))
            {
                // Only the FluxoMovimento item is mapped from the Movimentos builder.
                return Movimentos(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.FluxoMovimento);
            }
            else if (type == typeof(ServicoViewModel))
            {
                // With a null session the Empresa.Servico gate is false, so service items found
                // here are disabled in the same way as all others.
                return Servicos(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.FluxoServico);
            }
            else if (type == typeof(CadastroContratoViewModel))
            {
                return Servicos(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaContrato);
            }
            else if (type == typeof(CadastroPerfilUsuarioViewModel))
            {
                return Configuracoes(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaPerfilUsuario);
            }
            else if (type == typeof(CadastroRelatorioViewModel))
            {
                // BuscaRelatorio lives in the Cadastros "Relatórios" group, not in the Relatorios
                // module.
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaRelatorio);
            }
            else if (type == typeof(CadastroTemplateEmailViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaTemplateEmail);
            }
            else if (type == typeof(CadastroAdministradoraViewModel))
            {
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaAdministradora);
            }
            else if (type == typeof(CadastroGrupoEmpresarialViewModel))
            {
                // The business-group view model resolves to the Configuracoes Empresa item.
                return Configuracoes(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.Empresa);
            }
            else if (type == typeof(CadastroCartaoViewModel))
            {
                // BuscaCartao is found in the Cadastros Movimentação group.
                return Cadastros(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaCartao);
            }
            else if (type == typeof(CadastroConfiguracaoPdvViewModel))
            {
                // Resolves to the BuscaConfiguracaoPdv item, the first of the two Pdv items in
                // Configuracoes.
                return Configuracoes(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.BuscaConfiguracaoPdv);
            }
            else if (type == typeof(ConfiguracaoNfeViewModel))
            {
                return Configuracoes(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.ConfiguracaoNfe);
            }
            else if (type == typeof(ConfiguracaoNfseViewModel))
            {
                return Configuracoes(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.ConfiguracaoNfse);
            }
            else if (type == typeof(ConfiguracaoPixViewModel))
            {
                return Configuracoes(null).SelectMany(x => x.Items ?? new List<ItemMenu>()).FirstOrDefault(x => x.Page == Pages.ConfiguracaoPix);
            }
            else
            {
                // Reached for any type not listed. A listed type can also return null through
                // FirstOrDefault if its page is absent from the rebuilt menu.
                return null;
            }

        }

        /// <summary>
        /// Maps a view-model type to the relative path of its XAML page, or returns null. It checks
        /// the same view-model types as GetItemMenuFromType, so a type that gets a menu entry there
        /// also gets a page path here.
        /// </summary>
        public static string? GetLinkPageFromType(Type type)
        {
            // Like GetItemMenuFromType, comparison is by exact type, and the first matching branch
            // returns.
            if (type == typeof(CadastroBemViewModel))
            {
                // Paths use forward slashes and no leading separator, unlike the backslash icon
                // paths built by GetImageSourceFromPage.
                return "View/Cadastros/CadastroBem.xaml";
            }
            else if (type == typeof(CadastroCarteiraBancariaViewModel))
            {
                return "View/Cadastros/CadastroCarteiraBancaria.xaml";
            }
            else if (type == typeof(CadastroCarteiraViewModel))
            {
                return "View/Cadastros/CadastroCarteira.xaml";
            }
            else if (type == typeof(CadastroClienteViewModel))
            {
                return "View/Cadastros/CadastroCliente.xaml";
            }
            else if (type == typeof(CadastroConfiguracaoFiscalProdutoViewModel))
            {
                return "View/Cadastros/CadastroConfiguracaoFiscalProduto.xaml";
            }
            else if (type == typeof(CadastroContaBancariaViewModel))
            {
                return "View/Cadastros/CadastroContaBancaria.xaml";
            }
            else if (type == typeof(CadastroEstoqueViewModel))
            {
                return "View/Cadastros/CadastroEstoque.xaml";
            }
            else if (type == typeof(CadastroFormaPagamentoViewModel))
            {
                return "View/Cadastros/CadastroFormaPagamento.xaml";
            }
            else if (type == typeof(CadastroFornecedorViewModel))
            {
                return "View/Cadastros/CadastroFornecedor.xaml";
            }
            else if (type == typeof(CadastroFuncionarioViewModel))
            {
                return "View/Cadastros/CadastroFuncionario.xaml";
            }
            else if (type == typeof(CadastroNaturezaOperacaoViewModel))
            {
                return "View/Cadastros/CadastroNaturezaOperacao.xaml";
            }
            else if (type == typeof(CadastroNaturezaServicoViewModel))
            {
                return "View/Cadastros/CadastroNaturezaServico.xaml";
            }
            else if (type == typeof(CadastroNaturezaTituloViewModel))
            {
                return "View/Cadastros/CadastroNaturezaTitulo.xaml";
            }
            else if (type == typeof(CadastroProdutoViewModel))
            {
                return "View/Cadastros/CadastroProduto.xaml";
            }
            else if (type == typeof(CadastroSerieDocumentoFiscalViewModel))
            {
                return "View/Cadastros/CadastroSerieDocumentoFiscal.xaml";
            }
            else if (type == typeof(CadastroSocioViewModel))
            {
                return "View/Cadastros/CadastroSocio.xaml";
            }
            else if (type == typeof(CadastroTipoLancamentoFinanceiroViewModel))
            {
                return "View/Cadastros/CadastroTipoLancamentoFinanceiro.xaml";
            }
            else if (type == typeof(CadastroTipoPagamentoViewModel))
            {
                return "View/Cadastros/CadastroTipoPagamento.xaml";
            }
            else if (type == typeof(CadastroTributacaoICMSViewModel))
            {
                return "View/Cadastros/CadastroTributacaoICMS.xaml";
            }
            else if (type == typeof(CadastroTributacaoIPIViewModel))
            {
                return "View/Cadastros/CadastroTributacaoIPI.xaml";
            }
            else if (type == typeof(CadastroTributacaoPISCOFINSViewModel))
            {
                return "View/Cadastros/CadastroTributacaoPISCOFINS.xaml";
            }
            else if (type == typeof(ReajusteICMSViewModel))
            {
                // Fiscal, Financeiro, Movimentos, Servicos and Configuracoes view models live in
                // their own View subfolders, following the module.
                return "View/Fiscal/ReajusteICMS.xaml";
            }
            else if (type == typeof(LancamentoFinanceiroViewModel))
            {
                return "View/Financeiro/LancamentoFinanceiro.xaml";
            }
            else if (type == typeof(TituloViewModel))
            {
                return "View/Financeiro/Titulo.xaml";
            }
            else if (type == typeof(CadastroTransferenciaViewModel))
            {
                return "View/Financeiro/CadastroTransferencia.xaml";
            }
            else if (type == typeof(CadastroCartaoCorporativoViewModel))
            {
                return "View/Financeiro/CadastroCartaoCorporativo.xaml";
            }
            else if (type == typeof(MovimentoViewModel))
            {
                return "View/Movimentos/Movimento.xaml";
            }
            else if (type == typeof(ServicoViewModel))
            {
                return "View/Servicos/Servico.xaml";
            }
            else if (type == typeof(CadastroContratoViewModel))
            {
                return "View/Servicos/CadastroContrato.xaml";
            }
            else if (type == typeof(CadastroConfiguracaoBoletoViewModel))
            {
                // The boleto configuration page is under Configuracoes here, matching its
                // Configuracoes menu item, though its icon is the financial one.
                return "View/Configuracoes/CadastroConfiguracaoBoleto.xaml";
            }
            else if (type == typeof(CadastroConfiguracaoEmailViewModel))
            {
                return "View/Configuracoes/CadastroConfiguracaoEmail.xaml";
            }
            else if (type == typeof(ConfiguracaoNfseViewModel))
            {
                return "View/Configuracoes/ConfiguracaoNfse.xaml";
            }
            else if (type == typeof(ConfiguracaoNfeViewModel))
            {
                return "View/Configuracoes/ConfiguracaoNfe.xaml";
            }
            else if (type == typeof(CadastroConfiguracaoPdvViewModel))
            {
                return "View/Configuracoes/CadastroConfiguracaoPdv.xaml";
            }
            else if (type == typeof(CadastroPerfilUsuarioViewModel))
            {
                return "View/Configuracoes/CadastroPerfilUsuario.xaml";
            }
            else if (type == typeof(CadastroAdministradoraViewModel))
            {
                // Not every folder matches its menu module. The next branch places the
                // business-group page under View/Cadastros, while GetItemMenuFromType resolves the
                // same type to the Configuracoes Empresa item.
                return "View/Cadastros/CadastroAdministradora.xaml";
            }
            else if (type == typeof(CadastroGrupoEmpresarialViewModel))
            {
                return "View/Cadastros/CadastroGrupoEmpresarial.xaml";
            }
            else if (type == typeof(CadastroCartaoViewModel))
            {
                return "View/Cadastros/CadastroCartao.xaml";
            }
            else if (type == typeof(CadastroRelatorioViewModel))
            {
                // The report and e-mail template pages sit under View/Cadastros, matching their
                // Cadastros "Relatórios" group.
                return "View/Cadastros/CadastroRelatorio.xaml";
            }
            else if (type == typeof(CadastroTemplateEmailViewModel))
            {
                return "View/Cadastros/CadastroTemplateEmail.xaml";
            }
            else if (type == typeof(ConfiguracaoPixViewModel))
            {
                return "View/Configuracoes/ConfiguracaoPix.xaml";
            }
            else
            {
                // Unlisted types return null, so the caller must handle a missing path.
                return null;
            }
        }
    }
}
