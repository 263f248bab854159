/*
 * Implements ICommand by running a parameterless action. The command can run only if an optional
 * predicate allows it and, when both a session and a user action were given, the session grants
 * permission for that action's id. CanExecuteChanged is raised only through
 * NotifyCanExecuteChanged, so callers must call it whenever the predicate or the permissions
 * change.
 */
using Single.Model;
using Single.Services;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Single.Helper
{
    public class SingleRelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool>? canExecute;
        private readonly AcaoUsuarioRecord? acaoUsuario;
        private readonly ISessionService? session;

        public event EventHandler? CanExecuteChanged;

        public SingleRelayCommand(Action execute,
            ISessionService? session = null,
            AcaoUsuarioRecord? acaoUsuario = null)
        {
            ArgumentNullException.ThrowIfNull(execute);

            this.execute = execute;
            this.session = session;
            this.acaoUsuario = acaoUsuario;
        }

        public SingleRelayCommand(Action execute, Func<bool> canExecute,
            ISessionService? sessionService = null,
            AcaoUsuarioRecord? acaoUsuario = null)
        {
            ArgumentNullException.ThrowIfNull(execute);
            ArgumentNullException.ThrowIfNull(canExecute);

            this.execute = execute;
            this.canExecute = canExecute;
            this.session = sessionService;
            this.acaoUsuario = acaoUsuario;
        }

        public void NotifyCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// A missing predicate counts as true. The permission check runs only when the predicate
        /// has allowed the command.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool CanExecute(object? parameter)
            => (canExecute?.Invoke() ?? true) && CanAcaoUsuario();

        private bool CanAcaoUsuario()
        {
            // Without a session or an action to check, permissions do not restrict the command.
            if (session == null || acaoUsuario == null)
                return true;

            return session.CanAcaoUsuario(acaoUsuario.Id);
        }

        /// <summary>
        /// The parameter is ignored, and CanExecute is not checked again here.
        /// </summary>
        public void Execute(object? parameter) => execute();
    }
}
