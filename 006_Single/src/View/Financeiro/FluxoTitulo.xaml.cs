/*
 * Loads the page's XAML, then binds it to a view model fetched from the application's service
 * provider, leaving DataContext null when none is found.
 */
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Financeiro;

/// <summary>
/// Interaction logic for FluxoTitulo.xaml
/// </summary>
public partial class FluxoTitulo : Page
{
    public FluxoTitulo()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<FluxoTituloViewModel>();
    }
}
