/*
 * Loads the page's XAML, then binds it to a BuscaTributacaoIPIViewModel resolved from the
 * application's service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaTributacaoIPI : Page
{
    public BuscaTributacaoIPI()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaTributacaoIPIViewModel>();
    }
}
