/*
 * Page for searching corporate cards, bound to a BuscaCartaoCorporativoViewModel resolved from the
 * application service container.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Financeiro;

/// <summary>
/// Lógica interna para BuscaCartaoCorporativo.xaml
/// </summary>
public partial class BuscaCartaoCorporativo : Page
{
    public BuscaCartaoCorporativo()
    {
        InitializeComponent();
        // DataContext stays null when Services is null or the view model is not registered.
        DataContext = App.Current.Services?.GetService<BuscaCartaoCorporativoViewModel>();
    }
}
