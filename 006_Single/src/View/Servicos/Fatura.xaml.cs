/*
 * Code-behind that loads the page's XAML and resolves FaturaViewModel from the application service
 * provider as its data context, or null when unavailable.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Servicos
{
    /// <summary>
    /// Interação lógica para Fatura.xaml
    /// </summary>
    public partial class Fatura : Page
    {
        public Fatura()
        {
            InitializeComponent();

            DataContext = App.Current.Services?.GetService<FaturaViewModel>();
        }
    }
}
