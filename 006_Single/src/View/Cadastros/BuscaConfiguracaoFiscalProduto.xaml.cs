/*
 * WPF page code-behind that loads its XAML and binds it to a
 * BuscaConfiguracaoFiscalProdutoViewModel resolved from the app's service container.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros
{
    public partial class BuscaConfiguracaoFiscalProduto : Page
    {
        public BuscaConfiguracaoFiscalProduto()
        {
            InitializeComponent();
            this.DataContext = App.Current.Services?.GetService<BuscaConfiguracaoFiscalProdutoViewModel>();
        }
    }
}
