/*
 * Code-behind for a WPF page whose bindings resolve against a view model fetched from the app's
 * service container.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Movimentos
{
    /// <summary>
    /// Interação lógica para FluxoMovimento.xaml
    /// </summary>
    public partial class FluxoMovimento : Page
    {
        public FluxoMovimento()
        {
            InitializeComponent();

            // Stays null when no service provider exists.
            DataContext = App.Current.Services?.GetService<FluxoMovimentoViewModel>();
            
        }
    }
}
