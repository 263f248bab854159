/*
 * Page for billing titles, using a FaturamentoTituloViewModel from the application service
 * container as DataContext.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Financeiro;

public partial class FaturamentoTitulo : Page
{
    public FaturamentoTitulo()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<FaturamentoTituloViewModel>();
    }
}
