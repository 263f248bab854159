/*
 * A dialog for one table (Mesa). It takes MesaViewModel from the application's service provider
 * and loads it with the chosen table and the full table list. It sizes itself to 45% of the
 * primary screen's height and half its width.
 */
using Dominio.DTO;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Single.Controls;

/// <summary>
/// Lógica interna para Mesa.xaml
/// </summary>
public partial class Mesa : Window
{
    public Mesa(MesaDTO mesa, List<MesaDTO> mesas)
    {
        this.InitializeComponent();
        this.DataContext = App.Current.Services?.GetService<MesaViewModel>();
        (this.DataContext as MesaViewModel).SetEntity(mesa);
        (this.DataContext as MesaViewModel).SetMesas(mesas);
        var h = SystemParameters.PrimaryScreenHeight;
        var w = SystemParameters.PrimaryScreenWidth;
        Height = h * 0.45;
        Width = w * 0.5f;
    }
    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            // Setting DialogResult closes a window opened with ShowDialog and gives the caller
            // false.
            DialogResult = false;
        }
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }
    private void ClosePopup_Click(object sender, RoutedEventArgs e)
    {
        // Only hides the popMesas popup; the dialog stays open.
        popMesas.IsOpen = false;
    }
}
