using Dominio.Attributes;
using Dominio.Enumerations;
using Single.Model;
using System.Reflection;

namespace Single.Factory
{
    public static class AcaoUsuarioFactory
    {
        /// <summary>
        /// The permission catalog, read from the screens themselves: every class marked with
        /// [Module] gives View for its module and submodule, plus each action named by a
        /// [UserAction] on its public properties (the insert, update and delete commands of the
        /// search screens), and the View key of every menu item, as some items open no [Module]
        /// screen. Sorted by module, submodule and action, without repeats.
        /// </summary>
        public static List<AcaoUsuarioRecord> GetAcoesUsuario()
        {
            var acoes = new List<AcaoUsuarioRecord>();

            Type?[] types;
            try { types = typeof(AcaoUsuarioFactory).Assembly.GetTypes(); }
            // Without the WPF runtime (the tests) the pages cannot load; the other types still count.
            catch (ReflectionTypeLoadException e) { types = e.Types; }

            foreach (var type in types.OfType<Type>())
            {
                var module = type.GetCustomAttribute<ModuleAttribute>();
                if (module == null)
                    continue;

                acoes.Add(new AcaoUsuarioRecord(module.Module, module.SubModule, UserActions.View));

                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var userAction = property.GetCustomAttribute<UserActionAttribute>();
                    if (userAction != null)
                        acoes.Add(new AcaoUsuarioRecord(module.Module, module.SubModule, userAction.UserAction));
                }
            }

            foreach (var modulo in Enum.GetValues<Modules>().Where(x => x != Modules.Atalho))
            {
                foreach (var item in ItemMenuFactory.GetItems(modulo, null).SelectMany(x => x.Items).Where(x => x.SubModule != SubModules.None))
                    acoes.Add(new AcaoUsuarioRecord(item.Modulo!.Value, item.SubModule!.Value, UserActions.View));
            }

            return acoes.Distinct()
                .OrderBy(x => x.Module)
                .ThenBy(x => x.SubModule)
                .ThenBy(x => x.UserAction)
                .ToList();
        }
    }
}
