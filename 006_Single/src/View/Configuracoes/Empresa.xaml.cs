/*
 * WPF page bound to an EmpresaViewModel from the app's service container; its click handler hands
 * saving to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;


namespace Single.View.Configuracoes
{
    public partial class Empresa : Page
    {
        public Empresa()
        {
            InitializeComponent();
            this.DataContext = App.Current.Services?.GetService<EmpresaViewModel>();
        }

        /// <summary>
        /// The handler is async void so that a UI click can await the view model's Save.
        /// </summary>
        private async void Save_Click(object sender, RoutedEventArgs e)
        {
            
            await (this.DataContext as EmpresaViewModel).Save();
        }
    }
}
