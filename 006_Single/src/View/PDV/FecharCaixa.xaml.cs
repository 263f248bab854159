/*
 * A cash-register closing dialog. The constructor closes the window on a CloseDialogMsg and then
 * unregisters it, gets FecharCaixaViewModel from the service provider, sizes the window from the
 * primary screen and queues focus onto btnFecharCaixa. On load, the general tab is selected.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Single.Messages;
using Single.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Single.View.PDV
{
    public partial class FecharCaixa : Window
    {
        public FecharCaixa()
        {
            InitializeComponent();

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
                finally
                {
                    WeakReferenceMessenger.Default.UnregisterAll(this);
                }
            });

            DataContext = App.Current.Services?.GetService<FecharCaixaViewModel>();

            var screenHeight = SystemParameters.PrimaryScreenHeight;
            var sWidth = SystemParameters.PrimaryScreenWidth;

            // For example, a 1920×1080 screen gives a window about 637 high and 1160 wide.
            Height = screenHeight * 0.59;
            Width = sWidth * 0.604;

            // The focus call is queued so the button is focused after the constructor returns, not
            // while the window is still being built.
            Dispatcher.BeginInvoke(() =>
            {
                btnFecharCaixa.Focus();
            }, System.Windows.Threading.DispatcherPriority.Render);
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

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // This runs on every load, so the dialog always opens on this tab.
            tabGeral.IsSelected = true;
        }
    }
}
