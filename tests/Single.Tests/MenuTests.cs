/*
 * Checks how ItemMenuFactory builds menu groups from the session. Each item is enabled by a
 * Modulo|SubModule|View permission, super users get everything the company's features allow, and
 * the Atalho module gathers the user's shortcuts. Sessao builds a session from a role, allowed
 * action ids and shortcut pages. The last tests check that the ids of AcaoUsuarioFactory cover
 * every menu item and the PDV mode. They also check that every record view model the menus reach
 * maps to a menu item and a link page.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Factory;
using Single.Model;
using Single.ModelView;
using Single.Services;
using Single.ViewModel;

namespace Single.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Atalho is not in this list and is tested separately with shortcuts.
        /// </summary>
        private static readonly Modules[] Modulos = [Modules.Cadastros, Modules.Configuracoes, Modules.Estoque, Modules.Financeiro, Modules.Fiscal, Modules.Movimento, Modules.Relatorios, Modules.Servicos];

        private static SessionService Sessao(string role, IEnumerable<string> permitidas, bool recursosEmpresa = true, params Pages[] atalhos)
        {
            var session = new SessionService();
            session.SetUsuario(new UsuarioDTO
            {
                Role = role,
                PerfilUsuario = new PerfilUsuarioDTO { AcoesUsuario = permitidas.Select(x => new AcaoUsuarioDTO { IdUserAction = x, Allowed = true }).ToList() },
                UserSettings = new UserSettingsDTO { Shortcuts = atalhos.Select(x => new ShortcutDTO { Page = (int)x }).ToList() },
            });
            // Set directly: SetEmpresa also changes the company of the shared API client that the NF-e tests use.
            typeof(SessionService).GetProperty(nameof(SessionService.Empresa))!.SetValue(session, new EmpresaDTO { Servico = recursosEmpresa, MalaDireta = recursosEmpresa });
            return session;
        }

        /// <summary>
        /// Builds the permission id an item needs, in the same format the sessions grant.
        /// </summary>
        private static string Chave(ItemMenu item) => $"{item.Modulo}|{item.SubModule}|View";

        [Fact]
        public void GetItems_EnablesEachItemByItsOwnViewPermission()
        {
            foreach (var modulo in Modulos)
            {
                // A null session still lists the items, which is how the keys to try are gathered.
                // Distinct removes keys that several items share.
                foreach (var chave in ItemMenuFactory.GetItems(modulo, null).SelectMany(x => x.Items).Select(Chave).Distinct())
                {
                    var grupos = ItemMenuFactory.GetItems(modulo, Sessao(Roles.Usuario, [chave]));
                    // With one key granted, exactly the items carrying that key are enabled.
                    foreach (var item in grupos.SelectMany(x => x.Items))
                        Assert.True(item.IsEnabled == (Chave(item) == chave), $"{item.Page} with only {chave} allowed: IsEnabled {item.IsEnabled}");
                    if (modulo == Modules.Cadastros)
                        Assert.All(grupos, x => Assert.Equal(x.Items.All(i => !i.IsEnabled), x.IsSelected));
                }
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void GetItems_SuperUserGetsAllButWhatTheCompanyLacks(bool recursosEmpresa)
        {
            var session = Sessao(Roles.SuperUser, [], recursosEmpresa);

            var cadastros = ItemMenuFactory.GetItems(Modules.Cadastros, session).SelectMany(x => x.Items).ToList();
            // A super user needs no permission entries, and BuscaNcm appears for them but not for
            // a plain user.
            Assert.All(cadastros, x => Assert.True(x.IsEnabled));
            Assert.Contains(cadastros, x => x.Page == Pages.BuscaNcm);
            // Service items and the mailing page follow the company's Servico and MalaDireta flags
            // even for a super user, while the Relatorios page stays enabled.
            Assert.All(ItemMenuFactory.GetItems(Modules.Servicos, session).SelectMany(x => x.Items), x => Assert.Equal(recursosEmpresa, x.IsEnabled));
            var relatorios = ItemMenuFactory.GetItems(Modules.Relatorios, session).SelectMany(x => x.Items).ToList();
            Assert.Equal(recursosEmpresa, relatorios.Single(x => x.Page == Pages.MalaDireta).IsEnabled);
            Assert.True(relatorios.Single(x => x.Page == Pages.Relatorios).IsEnabled);
            Assert.DoesNotContain(ItemMenuFactory.GetItems(Modules.Cadastros, Sessao(Roles.Usuario, [])).SelectMany(x => x.Items), x => x.Page == Pages.BuscaNcm);
        }

        [Fact]
        public void GetItems_AtalhosGroupsTheUsersShortcutsInModuleOrder()
        {
            var session = Sessao(Roles.Usuario, [], true, Pages.FluxoTitulo, Pages.ReajusteICMS, Pages.BuscaCliente);

            var grupos = ItemMenuFactory.GetItems(Modules.Atalho, session);

            // The shortcuts were given as FluxoTitulo, ReajusteICMS, BuscaCliente, but come back
            // grouped and ordered by module.
            Assert.Equal(["Cadastros", "Financeiro", "Fiscal"], grupos.Select(x => x.Descricao));
            Assert.Equal([Pages.BuscaCliente, Pages.FluxoTitulo, Pages.ReajusteICMS], grupos.SelectMany(x => x.Items).Select(x => x.Page!.Value));
            Assert.All(grupos.SelectMany(x => x.Items), x => Assert.True(x.Atalho));
            Assert.Empty(ItemMenuFactory.GetItems(Modules.Atalho, null));
        }

        [Fact]
        public void AcoesUsuario_GrantEveryKeyTheMenusAndThePdvModeCheck()
        {
            // Granting every action id the factory lists must enable every item in every module.
            var session = Sessao(Roles.Usuario, AcaoUsuarioFactory.GetAcoesUsuario().Select(x => x.Id));

            foreach (var modulo in Modulos)
                Assert.All(ItemMenuFactory.GetItems(modulo, session).SelectMany(x => x.Items), x => Assert.True(x.IsEnabled, Chave(x)));
            // Built without its constructor, which reaches the WPF application.
            var main = (MainViewModel)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(MainViewModel));
            // Session is set through its backing field by reflection, because this object skipped
            // its constructor.
            typeof(ViewModelBase).GetField("<Session>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.SetValue(main, session);
            Assert.True(main.CanOpenWindowMode(MainMode.Pdv));
        }

        [Fact]
        public void GetItemMenuFromType_AnswersForEveryRecordPageOfTheMenus()
        {
            // Left out: record pages that no menu item leads to (the company dialog of the control
            // panel, the PDV table, NCM listed for support only) and the two settings screens that
            // their menu item opens with no record dialog.
            Type[] semMenu = [typeof(CadastroEmpresaViewModel), typeof(MesaViewModel), typeof(CadastroNcmViewModel), typeof(ConfiguracaoFinanceiroViewModel), typeof(EmpresaViewModel)];
            // Walks up the base types until it meets a closed CadastroBaseViewModel<T>, or null at
            // the top of the chain.
            static bool Cadastro(Type? t) => t != null && (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(CadastroBaseViewModel<>) || Cadastro(t.BaseType));

            Type?[] todos;
            // GetTypes throws when some types cannot load. The exception's Types holds the ones
            // that did load, with nulls that OfType drops below.
            try { todos = typeof(MainViewModel).Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { todos = e.Types; }
            var tipos = todos.OfType<Type>().Where(x => !x.IsAbstract && !x.ContainsGenericParameters && Cadastro(x.BaseType)).Except(semMenu).ToList();

            // Makes sure the filter found record pages, so the next assertion is not checking an
            // empty list.
            Assert.Contains(typeof(CadastroAdministradoraViewModel), tipos);
            Assert.All(tipos, x => Assert.True(ItemMenuFactory.GetItemMenuFromType(x) != null && ItemMenuFactory.GetLinkPageFromType(x) != null, x.Name));
        }
    }
}
