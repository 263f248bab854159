/*
 * Loads the page's XAML and binds it to a BuscaTributacaoICMSViewModel taken from the
 * application's service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaTributacaoICMS : Page
{
    public BuscaTributacaoICMS()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaTributacaoICMSViewModel>();
    }
}
