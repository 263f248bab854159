/*
 * Dialog window for NfePdvViewModel, sized to 70% of the primary screen's height and 90% of its
 * width. It closes with a true result when a CloseDialogMsg arrives, or without a result on Escape
 * or the close button.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Single.Messages;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.PDV
{
    /// <summary>
    /// Lógica interna para nfe.xaml
    /// </summary>
    public partial class Nfe : Window
    {
        public Nfe()
        {
            InitializeComponent();
            // Setting DialogResult throws if the window was not opened with ShowDialog. That
            // exception is swallowed, and the finally block unregisters so only one message is
            // handled.
            WeakReferenceMessenger.Default.Register<CloseDialogMsg>(this, (r, m) =>
            {
                try
                {
                    this.DialogResult = true;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Desregistra para evitar leaks
                    WeakReferenceMessenger.Default.UnregisterAll(this);
                }

            });
            DataContext = App.Current.Services?.GetService<NfePdvViewModel>();

            var screenHeight = SystemParameters.PrimaryScreenHeight;
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            var h = screenHeight * 0.7;
            var w = screenWidth * 0.9;
           
            Height = h;
            Width = w;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Closing without setting DialogResult makes ShowDialog return false.
                this.Close();
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
