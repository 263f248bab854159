/*
 * Page that resolves NfseViewModel from the service provider; its click handlers close overlay
 * states by resetting flags on that view model.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Servicos
{
    /// <summary>
    /// Interação lógica para Nfse.xaml
    /// </summary>
    public partial class Nfse : Page
    {
        public Nfse()
        {
            InitializeComponent();

            DataContext = App.Current.Services?.GetService<NfseViewModel>();
        }

        private void CloseSending_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as NfseViewModel).Sending = false;
        }

        /// <summary>
        /// Closing the AddingIntermediario state switches back to Sending rather than leaving both
        /// off.
        /// </summary>
        private void CloseAddingIntermediario_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as NfseViewModel).AddingIntermediario = false;
            (DataContext as NfseViewModel).Sending = true;
        }
        
        /// <summary>
        /// The list, if present, is emptied before the flag drops, so a later display starts
        /// without old entries.
        /// </summary>
        private void CloseRetornoSubstituicao_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as NfseViewModel).RetornoSubstituicaoCancelamentoNfse?.Clear();
            (DataContext as NfseViewModel).HasRetornoSubstituicaoCancelamentoNfse = false;
        }
    }

}
