/*
 * Builds the page from XAML, then sets its DataContext to a view model resolved from the
 * application's services, so the markup's bindings resolve against it.
 */
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Configuracoes;

/// <summary>
/// Interaction logic for BuscaPerfilUsuario.xaml
/// </summary>
public partial class BuscaPerfilUsuario : Page
{
    public BuscaPerfilUsuario()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaPerfilUsuarioViewModel>();
    }
}
