/*
 * Financial page that loads its XAML and then uses a view model resolved from the app's service
 * container as its DataContext.
 */
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Financeiro;

/// <summary>
/// Interaction logic for MutuoFinanceiro.xaml
/// </summary>
public partial class MutuoFinanceiro : Page
{
    public MutuoFinanceiro()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<MutuoFinanceiroViewModel>();
    }
}
