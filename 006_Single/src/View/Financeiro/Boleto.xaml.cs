/*
 * Page for boletos, taking its BoletoViewModel from the application service container as
 * DataContext.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Financeiro;

public partial class Boleto: Page
{
    public Boleto()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BoletoViewModel>();
    }
}
