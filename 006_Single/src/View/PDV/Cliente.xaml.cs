/*
 * A customer picker for the PDV screens. The constructor closes the window when a CloseDialogMsg
 * arrives, takes ClientePdvViewModel from the app's service provider, sizes itself from the
 * primary screen and puts focus on the search box. The handlers only move focus or set
 * DialogResult, and setting DialogResult is what ends ShowDialog.
 */
using CommunityToolkit.Mvvm.Messaging;
using Single.Messages;
using Single.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Single.Controls;
using Microsoft.Extensions.DependencyInjection;

namespace Single.View.PDV
{
    public partial class Cliente : Window
    {
        public Cliente()
        {
            InitializeComponent();

            // Any CloseDialogMsg on the default messenger sets a true result. The empty catch
            // absorbs the InvalidOperationException that WPF throws when the window wasn't opened
            // with ShowDialog.
            WeakReferenceMessenger.Default.Register<CloseDialogMsg>(this, (r, m) =>
            {
                // Fecha a janela
                try
                {
                    this.DialogResult = true;
                }
                catch (Exception)
                {
                }
            });
            DataContext = App.Current.Services?.GetService<ClientePdvViewModel>();

            var screenHeight = SystemParameters.PrimaryScreenHeight;
            var sWidth = SystemParameters.PrimaryScreenWidth;

            // For example, a 1920×1080 screen gives a window about 580 high and 820 wide.
            Height = screenHeight * 0.537;
            Width = sWidth * 0.427;

            // This is queued so the search box is cleared and focused after the constructor
            // returns.
            Dispatcher.BeginInvoke(() =>
            {
                txtSearch.Clear();
                txtSearch.Focus();
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        private void txtSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
                dGrid.ItemsControl.Focus();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                this.DialogResult = false;
        }

        private void Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void SwitchMode_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Searching is read at click time. When it is false, or DataContext isn't a
            // ClientePdvViewModel, focus goes to txtSearch; otherwise it goes to docText.
            if (!((DataContext as ClientePdvViewModel)?.Searching ?? false))
            {
                Dispatcher.BeginInvoke(() =>
                {
                    txtSearch.Focus();
                }, System.Windows.Threading.DispatcherPriority.Input);
            }
            else
            {
                Dispatcher.BeginInvoke(() =>
                {
                    docText.Focus();
                }, System.Windows.Threading.DispatcherPriority.Input);
            }
        }
    }
}
