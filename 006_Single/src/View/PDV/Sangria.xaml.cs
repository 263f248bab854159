/*
 * Shows a dialog for one TipoSangria value, whose view model comes from the application's service
 * container and is given that type before display. A CloseDialogMsg on the default messenger
 * closes it with a true result, while Escape or the close button close it with false.
 */
using Dominio.Enumerations;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Single.Messages;
using Single.ViewModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Messaging;

namespace Single.View.PDV
{
    /// <summary>
    /// Interaction logic for Sangria.xaml
    /// </summary>
    public partial class Sangria : Window
    {
        public Sangria(TipoSangria tipoSangria)
        {
            InitializeComponent();
            // Setting DialogResult throws if the window was not opened with ShowDialog; the empty
            // catch absorbs that, and finally still drops every messenger registration of this
            // window.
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
                    WeakReferenceMessenger.Default.UnregisterAll(this);
                }
            });
            this.DataContext = App.Current.Services?.GetService<SangriaViewModel>();
            (this.DataContext as SangriaViewModel).SetTipoSangria(tipoSangria);
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            // A 1080 by 1920 primary screen gives a window of 519.48 by 919.68.
            var height = screenHeight * 0.481;
            var width = screenWidth * 0.479;
            this.Height = height;
            this.Width = width;
            // Deferred to Render priority so the text box gets focus after layout has run.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.txtValor.Focus();
            }), DispatcherPriority.Render);
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
