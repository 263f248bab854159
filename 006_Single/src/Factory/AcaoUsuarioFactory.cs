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
        /// search screens). Sorted by module, submodule and action, without repeats.
        /// </summary>
        public static List<AcaoUsuarioRecord> GetAcoesUsuario()
        {
            var acoes = new List<AcaoUsuarioRecord>();

            foreach (var type in typeof(AcaoUsuarioFactory).Assembly.GetTypes())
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

            return acoes.Distinct()
                .OrderBy(x => x.Module)
                .ThenBy(x => x.SubModule)
                .ThenBy(x => x.UserAction)
                .ToList();
        }
    }
}
