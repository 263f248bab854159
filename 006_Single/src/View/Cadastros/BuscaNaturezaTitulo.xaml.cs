/*
 * Loads the page's XAML and sets its DataContext to a BuscaNaturezaTituloViewModel taken from the
 * application's service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaNaturezaTitulo : Page
{
    public BuscaNaturezaTitulo()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaNaturezaTituloViewModel>();
    }
}
