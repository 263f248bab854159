/*
 * Bank reconciliation page whose ConciliacaoBancariaViewModel comes from the application service
 * container, with a click handler for reconciliation rows.
 */
using Microsoft.Extensions.DependencyInjection;
using Dominio.DTO;
using Single.ModelView;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Financeiro;

/// <summary>
/// Interação lógica para ConciliacaoBancaria.xaml
/// </summary>
public partial class ConciliacaoBancaria : Page
{
    public ConciliacaoBancaria()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<ConciliacaoBancariaViewModel>();
    }

    /// <summary>
    /// Reads the clicked row's EntityDTO from the button's DataContext.
    /// </summary>
    private void ItemConciliacaoClick(object sender, RoutedEventArgs e)
    {
        var button = sender as System.Windows.Controls.Button;
        // Returns early when the sender is not a Button, when the row is not an EntityDTO, or when
        // the row is a filler placeholder.
        if (button == null) return;
        var conciliar = (button?.DataContext as EntityDTO);
        if (conciliar == null) return;

        if (conciliar.Filler) return;
    }
}
