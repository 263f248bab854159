/*
 * Loads the page's XAML and binds it to a BuscaSocioViewModel resolved from the application's
 * service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaSocio : Page
{
    public BuscaSocio()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaSocioViewModel>();
    }
}
