/*
 * Management control panel page, bound to a PainelControleViewModel resolved from the application
 * service container.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Gerencial;

/// <summary>
/// Interação lógica para PainelControle.xaml
/// </summary>
public partial class PainelControle : Page
{
    public PainelControle()
    {
        InitializeComponent();
        // DataContext stays null if the view model cannot be resolved.
        DataContext = App.Current.Services?.GetService<PainelControleViewModel>();
    }
}
