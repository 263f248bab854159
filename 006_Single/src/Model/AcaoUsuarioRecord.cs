/*
 * Identifies a user action by its module, submodule and action, each kept in a backing field
 * behind a settable property. As a record, two instances with equal values compare equal, and
 * ToString returns the same pipe-joined key as Id.
 */
using Dominio.Enumerations;

namespace Single.Model
{
    public record AcaoUsuarioRecord
    {
        private Modules _module;
        private SubModules _subModule;
        private UserActions _userAction;

        public AcaoUsuarioRecord(Modules module, SubModules subModule, UserActions userAction)
        {
            Module = module;
            SubModule = subModule;
            UserAction = userAction;
        }

        /// <summary>
        /// Joins the three enum names with pipes, so values X, Y and Z give "X|Y|Z".
        /// </summary>
        public string Id => $"{Module}|{SubModule}|{UserAction}";

        public Modules Module
        {
            get => _module;
            set
            {
                _module = value;
            }
        }

        public SubModules SubModule
        {
            get => _subModule;
            set
            {
                _subModule = value;
            }
        }

        public UserActions UserAction
        {
            get => _userAction;
            set
            {
                _userAction = value;
            }
        }

        public override string ToString()
        {
            return Id;
        }
    }
}
