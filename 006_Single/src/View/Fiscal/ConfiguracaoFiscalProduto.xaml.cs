/*
 * Page for product tax configuration, bound to a ConfiguracaoFiscalProdutoViewModel resolved from
 * the application service container.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Fiscal;

/// <summary>
/// Lógica interna para ConfiguracaoFiscalProduto.xaml
/// </summary>
public partial class ConfiguracaoFiscalProduto : Page
{
    /// <summary>
    /// DataContext is null if the container or the registration is absent.
    /// </summary>
    public ConfiguracaoFiscalProduto()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<ConfiguracaoFiscalProdutoViewModel>();
    }
}
