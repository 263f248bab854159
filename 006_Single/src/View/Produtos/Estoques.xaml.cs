/*
 * Creates the products' stock page and takes its EstoquesViewModel from the application's service
 * provider as its data context.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Produtos
{
    /// <summary>
    /// Interaction logic for Estoques.xaml
    /// </summary>
    public partial class Estoques : Page
    {
        public Estoques()
        {
            InitializeComponent();
            DataContext = App.Current.Services?.GetService<EstoquesViewModel>();
        }
    }
}
