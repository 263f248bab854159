using Dominio.Enumerations;

namespace Dominio.Attributes
{
    /// <summary>
    /// The module and submodule a screen belongs to, which its permission ids are built from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleAttribute : System.Attribute
    {
        public ModuleAttribute(Modules module, SubModules subModule)
        {
            Module = module;
            SubModule = subModule;
        }

        public Modules Module { get; }
        public SubModules SubModule { get; }
    }

    /// <summary>
    /// The user action a command needs permission for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public class UserActionAttribute : System.Attribute
    {
        public UserActionAttribute(UserActions userAction)
        {
            UserAction = userAction;
        }

        public UserActions UserAction { get; }
    }
}
