/*
 * Loads the page's XAML and sets its DataContext to a BuscaTipoLancamentoFinanceiroViewModel
 * resolved from the application's service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaTipoLancamentoFinanceiro : Page
{
    public BuscaTipoLancamentoFinanceiro()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaTipoLancamentoFinanceiroViewModel>();
    }
}
