/*
 * Loads the page's XAML and binds it to a BuscaRelatorioViewModel taken from the application's
 * service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaRelatorio : Page
{
    public BuscaRelatorio()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaRelatorioViewModel>();
    }
}
