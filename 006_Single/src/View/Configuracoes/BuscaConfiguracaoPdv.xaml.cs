/*
 * After InitializeComponent builds the XAML tree, the page asks App.Current.Services for its view
 * model and uses it as the DataContext for bindings.
 */
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Configuracoes;

/// <summary>
/// Interaction logic for BuscaConfiguracaoPdv.xaml
/// </summary>
public partial class BuscaConfiguracaoPdv : Page
{
    public BuscaConfiguracaoPdv()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaConfiguracaoPdvViewModel>();
    }
}
