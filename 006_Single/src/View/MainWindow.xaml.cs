using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Single.Helper;
using Single.Messages;
using Single.Model;
using Single.Services;
using Single.View.Gerencial;
using Single.View.PDV;
using Single.ViewModel;
using System.Windows;
using System.Windows.Interop;

namespace Single.View
{
    /// <summary>
    /// Shell of the program. Login creates it; after sign-in it shows the back-office page (Main) or
    /// the point of sale (MainPDV) by MainMode, owns every dialog and receives the messages meant
    /// for the whole window.
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindow? THIS { get; private set; }

        private Main? _main;
        private MainPDV? _pdv;

        public MainWindow()
        {
            THIS = this;
            InitializeComponent();

            // Dialogs opened before the first Show (during sign-in) take this window as Owner, which
            // WPF accepts only once the window has a handle.
            new WindowInteropHelper(this).EnsureHandle();

            // The hosting frame keeps no history, so Back keys never switch between the two pages.
            frame.Navigated += (s, e) => { while (frame.RemoveBackEntry() != null) { } };
            Closed += (s, e) => Application.Current.Shutdown();

            // Built before sign-in so their view models already receive the sign-in messages
            // (OpenMainWindowMsg, ReloadPdvMsg) that SessionHelper and LoginViewModel send.
            _main = new Main();
            _pdv = new MainPDV();

            RegisterMessages();
        }

        private static MainViewModel? MainVm => App.Current.Services?.GetService<MainViewModel>();

        private static ISessionService? Session => App.Current.Services?.GetService<ISessionService>();

        /// <summary>
        /// Shows the window after sign-in, in the last mode used when the user may still open it.
        /// </summary>
        public void ShowWindow()
        {
            var mode = Session?.Settings?.LastMode ?? MainMode.Gerencial;
            if (MainVm?.CanOpenWindowMode(mode) != true)
                mode = MainMode.Gerencial;

            SetMode(mode);
            Show();
            Activate();
        }

        /// <summary>
        /// Dims the window while a dialog is open and passes the state to the open record and report
        /// windows (SetModalMsg). On release, focus returns to this window unless the caller is
        /// recovering from an error.
        /// </summary>
        public void SetModal(bool modal, bool focus = true)
        {
            modalGrid.Visibility = modal ? Visibility.Visible : Visibility.Collapsed;
            WeakReferenceMessenger.Default.Send(new SetModalMsg(modal));

            if (!modal && focus && IsVisible)
            {
                Activate();
                if (frame.Content is MainPDV)
                    PdvFocusHelper.FocusProduto();
            }
        }

        private void SetMode(MainMode mode)
        {
            MainVm?.SaveMode(mode);
            var fullScreen = Session?.Settings?.Fullscreen ?? false;

            if (mode == MainMode.Gerencial)
            {
                _main ??= new Main();
                _main.FullScreen(fullScreen);
                frame.Navigate(_main);
            }
            else
            {
                _pdv ??= new MainPDV();
                _pdv.FullScreen(fullScreen);
                frame.Navigate(_pdv);
            }
        }

        private void RegisterMessages()
        {
            WeakReferenceMessenger.Default.Register<ChangeMainModeMsg>(this, (r, m) => SetMode(m.MainMode));

            WeakReferenceMessenger.Default.Register<LogoutMsg>(this, (r, m) =>
            {
                Hide();
                Login.THIS?.Show();
            });

            WeakReferenceMessenger.Default.Register<LockMsg>(this, (r, m) =>
                Dispatcher.Invoke(() => lockGrid.Visibility = m.Lck ? Visibility.Visible : Visibility.Collapsed));

            WeakReferenceMessenger.Default.Register<NotificationMsg>(this, (r, m) => Dispatcher.Invoke(() => ShowNotification(m)));

            WeakReferenceMessenger.Default.Register<NoConnectionMsg>(this, (r, m) =>
                Dispatcher.Invoke(() => ShowNotification(new NotificationMsg("Sem conexão com o servidor", NotificationMsg.NotificationType.Error))));

            WeakReferenceMessenger.Default.Register<ForceEditUserMsg>(this, (r, m) => MainVm?.EditUsuario());
        }

        /// <summary>
        /// Shows the notice in the corner of the window until its timer or the user closes it, and
        /// keeps it in the notification list of the main page. A click shows its detail, if any.
        /// </summary>
        private void ShowNotification(NotificationMsg msg)
        {
            MainVm?.AddNotification(new Model.Notification { Text = msg.Notification, Message = msg.Message });

            var notification = new Controls.Notification(msg,
                n => notifications.Children.Remove(n),
                n => DialogHelper.MessageBox(n.Message));
            notifications.Children.Add(notification);
            notification.Show();
        }
    }
}
