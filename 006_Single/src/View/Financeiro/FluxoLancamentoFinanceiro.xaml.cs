/*
 * Page code-behind that loads its markup, then resolves its view model from App.Current.Services
 * and makes it the DataContext for the page's bindings.
 */
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Financeiro;

/// <summary>
/// Interaction logic for FluxoLancamentoFinanceiro.xaml
/// </summary>
public partial class FluxoLancamentoFinanceiro : Page
{
    public FluxoLancamentoFinanceiro()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<FluxoLancamentoFinanceiroViewModel>();
    }
}
