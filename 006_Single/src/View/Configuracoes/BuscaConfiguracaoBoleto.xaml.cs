/*
 * Code-behind for a WPF page that loads its markup and then takes its view model from the
 * application's service provider as its DataContext.
 */
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Configuracoes;

/// <summary>
/// Interaction logic for BuscaConfiguracaoBoleto.xaml
/// </summary>
public partial class BuscaConfiguracaoBoleto : Page
{
    public BuscaConfiguracaoBoleto()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaConfiguracaoBoletoViewModel>();
    }
}
