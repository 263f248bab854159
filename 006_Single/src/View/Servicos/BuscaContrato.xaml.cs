/*
 * Code-behind that loads the page's XAML, then takes BuscaContratoViewModel from the application's
 * service provider as its data context, or null when unavailable.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.Controls;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Servicos
{
    /// <summary>
    /// Interação lógica para BuscaContrato.xaml
    /// </summary>
    public partial class BuscaContrato : Page
    {
        public BuscaContrato()
        {
            InitializeComponent();

            DataContext = App.Current.Services?.GetService<BuscaContratoViewModel>();
        }
    }
}
