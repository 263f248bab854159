/*
 * WPF page that builds its markup first, then takes its DataContext from the app's service
 * container; with no container or no registration, it stays null.
 */
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Configuracoes;

/// <summary>
/// Interaction logic for BuscaConfiguracaoEmail.xaml
/// </summary>
public partial class BuscaConfiguracaoEmail : Page
{
    public BuscaConfiguracaoEmail()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaConfiguracaoEmailViewModel>();
    }
}
