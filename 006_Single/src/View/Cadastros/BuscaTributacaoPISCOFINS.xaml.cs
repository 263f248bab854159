/*
 * Loads the page's XAML and sets its DataContext to a BuscaTributacaoPISCOFINSViewModel resolved
 * from the application's service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaTributacaoPISCOFINS : Page
{
    public BuscaTributacaoPISCOFINS()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaTributacaoPISCOFINSViewModel>();
    }
}
