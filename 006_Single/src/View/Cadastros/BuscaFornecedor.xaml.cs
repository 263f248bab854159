/*
 * WPF page code-behind that loads its XAML and binds it to a BuscaFornecedorViewModel taken from
 * the app's service container.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros
{
    public partial class BuscaFornecedor : Page
    {
        public BuscaFornecedor()
        {
            InitializeComponent();
            this.DataContext = App.Current.Services?.GetService<BuscaFornecedorViewModel>();
        }
    }
}
