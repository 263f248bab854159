/*
 * Code-behind for a WPF page bound to an NfeViewModel from the app's service container, with a
 * handler that clears the view model's IsInvalid flag.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.Messages;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Movimentos
{
    /// <summary>
    /// Interação lógica para Nfe.xaml
    /// </summary>
    public partial class Nfe : Page
    {
        public Nfe()
        {
            InitializeComponent();

            DataContext = App.Current.Services?.GetService<NfeViewModel>();
        }

        private void CloseErrors_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as NfeViewModel;
            if (vm == null) return;

            vm.IsInvalid = false;
        }
    }
}
