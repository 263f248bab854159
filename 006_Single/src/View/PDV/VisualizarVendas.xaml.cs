/*
 * Shows a sales view window whose view model comes from the application's service container. It is
 * sized to 70% of the primary screen's height and 90% of its width, so 756 by 1728 on a 1080 by
 * 1920 screen. A CloseDialogMsg closes it with a true result, while Escape and the close button
 * call Close without setting a result.
 */
using Dominio.Enumerations;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Single.Messages;
using Single.ViewModel;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace Single.View.PDV
{
    /// <summary>
    /// Interaction logic for VisualizarVendas.xaml
    /// </summary>
    public partial class VisualizarVendas : Window
    {
        public VisualizarVendas()
        {
            InitializeComponent();
            // The empty catch covers the throw DialogResult raises outside ShowDialog, and finally
            // unregisters the window either way.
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
            this.DataContext = App.Current.Services?.GetService<VisualizarVendasViewModel>();
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            var height = screenHeight * 0.7;
            var width = screenWidth * 0.9;
            this.Height = height;
            this.Width = width;
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            // Each control flips by its own IsVisible, so they alternate only while they start in
            // opposite states.
            bdVenda.Visibility = bdVenda.IsVisible ? Visibility.Collapsed : Visibility.Visible;
            reportRenderer.Visibility = reportRenderer.IsVisible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
