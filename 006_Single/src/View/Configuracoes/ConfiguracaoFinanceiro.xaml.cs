/*
 * Financial settings page whose data context is the ConfiguracaoFinanceiroViewModel resolved from
 * the application's service provider.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Configuracoes
{
    /// <summary>
    /// ConfiguracaoFinanceiro.xaml
    /// </summary>
    public partial class ConfiguracaoFinanceiro : Page
    {
        public ConfiguracaoFinanceiro()
        {
            InitializeComponent();
            DataContext = App.Current.Services?.GetService<ConfiguracaoFinanceiroViewModel>();
        }

        /// <summary>
        /// If no view model was resolved, DataContext is null and the safe cast makes the click do
        /// nothing.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ConfiguracaoFinanceiroViewModel)?.Save();
        }
    }
}
