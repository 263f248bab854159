/*
 * Page for corporate card invoices, bound to a view model from the service container, with a
 * handler that clears its modal state.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Financeiro;

/// <summary>
/// Lógica interna para FaturaCartaoCorporativo.xaml
/// </summary>
public partial class FaturaCartaoCorporativo : Page
{
    public FaturaCartaoCorporativo()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<FaturaCartaoCorporativoViewModel>();
    }

    /// <summary>
    /// Sets Modal to false on the view model; this throws if DataContext is null or of another
    /// type.
    /// </summary>
    private void CloseModal_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        ((FaturaCartaoCorporativoViewModel)DataContext).Modal = false;
    }
}
