/*
 * Loads the page's XAML, then binds it to a BuscaTipoPagamentoViewModel resolved from the
 * application's service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaTipoPagamento : Page
{
    public BuscaTipoPagamento()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaTipoPagamentoViewModel>();
    }
}
