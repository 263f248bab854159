/*
 * A modal editor for PDV configuration. It takes CadastroConfiguracaoPdvViewModel from the
 * ServicesDialog provider, marks it as running in a dialog and sizes itself to half the screen
 * height and 40% of its width. Save stores the view model's result in ConfiguracaoSelecionada
 * before closing with true, so the caller can read it after ShowDialog returns.
 */
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Microsoft.Extensions.DependencyInjection;
using Single.Messages;
using Single.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace Single.View.PDV
{
    public partial class ConfiguracaoPdv : Window
    {
        public ConfiguracaoPdv()
        {
            InitializeComponent();

            // Unregistering in finally stops this window from reacting to later CloseDialogMsg
            // messages, even when setting DialogResult throws.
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

            DataContext = App.Current.ServicesDialog?.GetService<CadastroConfiguracaoPdvViewModel>();
            (DataContext as CadastroConfiguracaoPdvViewModel).IsDialog = true;

            var screenHeight = SystemParameters.PrimaryScreenHeight;
            var sWidth = SystemParameters.PrimaryScreenWidth;

            var scHeight = screenHeight * 0.50;
            var scWidth = sWidth * 0.40;

            Height = scHeight;
            Width = scWidth;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                this.DialogResult = false;
        }

        public ConfiguracaoPdvDTO ConfiguracaoSelecionada { get; set; }

        private void Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        private async void Save_Click(object sender, System.Windows.RoutedEventArgs e)
        {                       
            // The result is stored before DialogResult is set, because setting it closes the
            // window and returns control to the caller.
            ConfiguracaoSelecionada = await (DataContext as CadastroConfiguracaoPdvViewModel).Save();                              
            this.DialogResult = true;
        }
    }
}
