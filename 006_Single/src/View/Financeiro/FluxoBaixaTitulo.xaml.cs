/*
 * Financial page that builds its XAML and then binds to a view model taken from the app's service
 * provider, or to nothing if none resolves.
 */
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Financeiro;

/// <summary>
/// Interaction logic for FluxoBaixaTitulo.xaml
/// </summary>
public partial class FluxoBaixaTitulo : Page
{
    public FluxoBaixaTitulo()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<FluxoBaixaTituloViewModel>();
    }
}
