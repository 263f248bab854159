/*
 * Code-behind for the login window, which sizes itself from the primary screen and binds to a
 * LoginViewModel taken from the app's services. The constructor loads local settings, configures
 * the API client, registers messenger handlers and then starts LoginReady. LoginReady waits, asks
 * the view model whether the saved session can be kept, and animates the splash into the form.
 * Messages and button clicks switch among the login, gridEmpresa, reset-request, code and
 * new-password grids. Key handlers send Enter to the next field or a bound command, and Escape
 * ends the app.
 */
using System.Windows.Media.Animation;
using Microsoft.Extensions.Logging;
using System.Windows.Media;
using Single.Messages;
using System.Windows;
using Single.View;
using System.Windows.Input;
using Single.ViewModel;
using Single.Model;
using Microsoft.Extensions.DependencyInjection;
using Single.Helper;
using ApiClient;
using CommunityToolkit.Mvvm.Messaging;

namespace Single.View
{
    public partial class Login : Window
    {
        /// <summary>
        /// Static handle to the latest instance, assigned first thing in the constructor.
        /// </summary>
        public static Login THIS { get; set; }

        /// <summary>
        /// Screen size is read once here; the derived _height and _width also serve as the start
        /// values of the LoginReady animations.
        /// </summary>
        private readonly double _maxHeight;
        private readonly double _maxWidth;
        private readonly double _height;
        private readonly double _width;
        public Login(ILogger<Login> logger)
        {
            THIS = this;
            var setting = LocalFileHelper.LoadSettings();
            // When no settings load, the test flag defaults to false.
            ApiHandler.SetClient(true, setting?.Teste ?? false, logger);
            var main = new MainWindow();
            InitializeComponent();
            // Every method below that casts DataContext to LoginViewModel needs this lookup to
            // have found a registered view model.
            DataContext = App.Current.Services.GetService<LoginViewModel>();
            _maxHeight = SystemParameters.PrimaryScreenHeight;
            _maxWidth = SystemParameters.PrimaryScreenWidth;
            // On a 1920x1080 screen this gives about 692.3 high and 711.1 wide.
            _height = _maxHeight / 1.56;
            _width = _maxWidth / 2.7;
            Width = _width;
            Height = _height;
            gridMain.Height = _height;
            gridMain.Width = _width;
            // Handlers are registered before LoginReady starts, so messages sent during its wait
            // are already handled.
            Messages();
            LoginReady(setting);            
        }
        private void Messages()
        {
            WeakReferenceMessenger.Default.Register<OpenEmpresasLoginMsg>(this, (r, m) =>
            {
                gridLogin.Visibility = Visibility.Collapsed;
                gridContent.Visibility = Visibility.Visible;
                gridEmpresa.Visibility = Visibility.Visible;
                circle.Stroke = Brushes.White;
            });
            // The form is restored and both text fields are cleared before hiding, so the window
            // is ready if shown again.
            WeakReferenceMessenger.Default.Register<OpenMainWindowMsg>(this, (r, m) =>
            {
                gridContent.Visibility = Visibility.Visible;
                gridLogin.Visibility = Visibility.Visible;
                gridEmpresa.Visibility = Visibility.Collapsed;
                circle.Stroke = Brushes.White;
                txtLogin.Clear();
                txtPassword.Clear();
                Hide();
                MainWindow.THIS?.ShowWindow();
            });
            WeakReferenceMessenger.Default.Register<ShowLoginMsg>(this, (r, m) =>
            {
                ResetLogin();
            });
            // Only the password is cleared; the typed login stays and gets focus, and the circle
            // turns red.
            WeakReferenceMessenger.Default.Register<LoginErrorMsg>(this, (r, m) =>
            {
                circle.Stroke = Brushes.Red;
                txtPassword.Clear();
                gridContent.Visibility = Visibility.Visible;
                txtLogin.Focus();
            });

            WeakReferenceMessenger.Default.Register<ConfirmarCodigoMsg>(this,(r, m) =>
            {
                ConfirmCode();
            });
            WeakReferenceMessenger.Default.Register<RedefinirSenhaMsg>(this, (r, m) =>
            {
                ChoosePassword();
            });
        }
        private void Login_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed in the login field.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Enter)
            {
                // Enter moves to the password box with its text selected, so typing replaces it.
                txtPassword.Focus();
                txtPassword.SelectAll();
                e.Handled = true;
            }
        }
        private void Password_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter runs the login button's command with its parameter, only when a command is
                // bound.
                if (btnLogin.Command != null)
                {
                    btnLogin.Focus();
                    btnLogin.Command.Execute(btnLogin.CommandParameter);
                    e.Handled = true;
                }
            }
        }
        // PasswordBox.Password cannot be bound, so each change is copied to the view model.
        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            // All three password boxes share this handler, so each change copies every box, not
            // only the sender.
            if (DataContext is not LoginViewModel vm) return;
            vm.Password = txtPassword.Password;
            vm.Senha = txtChoosePassword.Password;
            vm.ConfirmarSenha = txtConfirmPassword.Password;
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape anywhere in the window ends the whole application.
                Application.Current.Shutdown();
                e.Handled = true;
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        /// <summary>
        /// Runs without being awaited by the constructor; after a two-second pause it asks the view
        /// model whether the stored settings keep the user connected, then animates the window.
        /// </summary>
        private async void LoginReady(Settings settings)
        {
            await Task.Delay(2000);
            var keepConected = await (DataContext as LoginViewModel).KeepConnected(settings);
            Application.Current.Dispatcher.Invoke(() =>
            {
                DoubleAnimation heightAnimation = new DoubleAnimation();
                heightAnimation.From = _height;
                // The grid shrinks to 1/1.1 of its size over 500 ms; 692.3 high becomes about
                // 629.4.
                heightAnimation.To = _height / 1.1;
                heightAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                Storyboard.SetTargetName(heightAnimation, gridMain.Name);
                Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(HeightProperty));

                DoubleAnimation widthAnimation = new DoubleAnimation();
                widthAnimation.From = _width;
                widthAnimation.To = _width / 1.1;
                widthAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                Storyboard.SetTargetName(widthAnimation, gridMain.Name);
                Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(WidthProperty));


                ThicknessAnimation marginAnimation = new ThicknessAnimation();
                // The circle's margin goes from 30 inward to 30 outward on every side in the same
                // 500 ms.
                marginAnimation.From = new Thickness(30, 30, 30, 30);
                marginAnimation.To = new Thickness(-30, -30, -30, -30);                
                marginAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                Storyboard.SetTargetName(marginAnimation, circle.Name);
                Storyboard.SetTargetProperty(marginAnimation, new PropertyPath(MarginProperty));

                Storyboard storyboard = new Storyboard();
                storyboard.Children.Add(heightAnimation);
                storyboard.Children.Add(widthAnimation);
                storyboard.Children.Add(marginAnimation);

                // The one storyboard is begun on both elements, because Begin resolves target
                // names against the element it is given.
                storyboard.Begin(gridMain);
                storyboard.Begin(circle);

                this.img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Single;component/Resources/backgroundlogin2.png"));
                // A kept session leaves gridContent as it is, so the login form is not revealed;
                // the loading grid is hidden in both cases.
                if (!keepConected)
                {
                    this.gridContent.Visibility = Visibility.Visible;
                }
                this.gridLoading.Visibility = Visibility.Collapsed;
                this.btnClose.Visibility = Visibility.Visible;
            });
        }

        private void RedefinirSenha_Click(object sender, RoutedEventArgs e)
        {
            SendCode();
        }
        private void LoginRedefinirSenha_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                this.btnSendCode.Command.Execute(null);
            }
        }
        /// <summary>
        /// Shows only the reset-request grid, hiding the login, code and new-password grids, and
        /// clears the view model's error.
        /// </summary>
        private void SendCode()
        {
            (DataContext as LoginViewModel).Error = string.Empty;
            this.gridLogin.Visibility = Visibility.Collapsed;
            this.gridCode.Visibility = Visibility.Collapsed;
            this.gridChoosePassword.Visibility = Visibility.Collapsed;
            this.gridRedefinirSenha.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Returns to the login grid, hiding every reset step and clearing the error.
        /// </summary>
        private void ResetLogin()
        {
            (DataContext as LoginViewModel).Error = string.Empty;
            this.gridLogin.Visibility = Visibility.Visible;
            this.gridRedefinirSenha.Visibility = Visibility.Collapsed;
            this.gridCode.Visibility = Visibility.Collapsed;
            this.gridChoosePassword.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Shows the code grid; gridLogin is left as it is, already hidden by SendCode.
        /// </summary>
        private void ConfirmCode()
        {
            (DataContext as LoginViewModel).Error = string.Empty;
            this.gridRedefinirSenha.Visibility = Visibility.Collapsed;
            this.gridChoosePassword.Visibility = Visibility.Collapsed;
            this.gridCode.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hides only the code grid, relying on ConfirmCode having hidden the reset-request grid.
        /// </summary>
        private void ChoosePassword()
        {
            (DataContext as LoginViewModel).Error = string.Empty;
            this.gridChoosePassword.Visibility = Visibility.Visible;
            this.gridCode.Visibility = Visibility.Collapsed;
        }

        private void btnVoltarRedefinirSenha_Click(object sender, RoutedEventArgs e)
        {
            this.ResetLogin();
        }

        private void ConfirmCode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter or Return runs the confirm button's command with a null parameter.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                this.btnConfirmCode.Command.Execute(null);
            }
        }

        private void btnVoltarConfirmarCodigo_Click(object sender, RoutedEventArgs e)
        {
            // From the code step, going back returns to the reset-request step.
            SendCode();
        }

        private void btnVoltarEscolherSenha_Click(object sender, RoutedEventArgs e)
        {
            // From the new-password step, going back also returns to the reset-request step, not
            // to the code step.
            SendCode();
        }
    }
}
