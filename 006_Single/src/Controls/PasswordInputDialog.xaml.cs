/*
 * A modal password prompt that copies the typed password into the bindable Password property and
 * reports the outcome through Response. Response is true only when the user confirms with the OK
 * button or Enter, and false for the No button, the close button or Escape. The caller reads
 * Response and Password after the window closes.
 */
namespace Single.Controls
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;

    public partial class PasswordInputDialog : Window, INotifyPropertyChanged
    {
        private string password;

        public PasswordInputDialog()
        {
            InitializeComponent();
            // Binding against the window itself lets the XAML reach Password and Response without
            // a separate view model.
            DataContext = this;
            // Focus is queued at Render priority so it runs after the constructor returns, when
            // the box can take keyboard focus.
            Dispatcher.BeginInvoke(new Action(() => passwordBox.Focus()), System.Windows.Threading.DispatcherPriority.Render);
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {            
            Response = true;
            Close();
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            Response = false;
            Close();
        }

        public bool Response { get; set; }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Response = false;
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Response = false;
                Close();
            }
        }

        public string Password
        {
            get => password;
            set
            {
                password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        // PasswordBox.Password cannot be bound, so each change is copied to Password.
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e) => Password = passwordBox.Password;

        private void passwordBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Marking the key as handled stops Enter from being processed further once the
                // dialog confirms.
                e.Handled = true;
                Response = true;
                Close();
            }
        }
    }
}
