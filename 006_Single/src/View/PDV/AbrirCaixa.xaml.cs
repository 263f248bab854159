/*
 * Drives the AbrirCaixa dialog: it sizes the window from the primary screen, binds it to an
 * AbrirCaixaViewModel resolved from the app's services, and closes with a true result when a
 * CloseDialogMsg arrives. A one-second timer, running from Loaded until Closing, asks the view
 * model to refresh its opening-date property. Enter in the balance box runs the open button's
 * command. Escape and the close button end the dialog with false.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Single.Messages;
using Single.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Single.View.PDV;

/// <summary>
/// Lógica interna para abrircaixa.xaml
/// </summary>
public partial class AbrirCaixa : Window
{
    private readonly DispatcherTimer _timer;

    public AbrirCaixa()
    {
        InitializeComponent();
        // Unregistering in finally means the handler acts on the first message only.
        WeakReferenceMessenger.Default.Register<CloseDialogMsg>(this, async (r, m) =>
        {
            try
            {
                DialogResult = true;
            }
            catch (Exception)
            {

            }
            finally
            {
                WeakReferenceMessenger.Default.UnregisterAll(this);
            }
        });
        DataContext = App.Current.Services?.GetService<AbrirCaixaViewModel>();


        var screenHeight = SystemParameters.PrimaryScreenHeight;
        var screenWidth = SystemParameters.PrimaryScreenWidth;

        // For a 1080-by-1920 screen this gives a window 419.04 high by 618.24 wide.
        double percentageHeight = screenHeight * 0.388;
        double percentageWidth = screenWidth * 0.322;

        Height = percentageHeight;
        Width = percentageWidth;

        Loaded += AbrirCaixa_Loaded;
        Closing += AbrirCaixa_Closing;

        _timer = new DispatcherTimer()
        {
            Interval = TimeSpan.FromSeconds(1)
        };
        _timer.Tick += Timer_Tick;

        // Queued at Render priority so focus is requested after the constructor returns and the
        // window has begun rendering.
        Dispatcher.BeginInvoke(new Action(() =>
        {
            txtSaldoInicial.Focus();
        }), System.Windows.Threading.DispatcherPriority.Render);
    }

    private void AbrirCaixa_Closing(object? sender, CancelEventArgs e)
    {
        // Stopping here keeps the timer from ticking after the window has closed.
        _timer.Stop();
    }

    private void Timer_Tick(object? sender, EventArgs e)
    {
        (DataContext as AbrirCaixaViewModel)?.RaiseDataAberturaPropertyChanged();
    }

    private void AbrirCaixa_Loaded(object sender, RoutedEventArgs e)
    {
        _timer.Start();
    }

    private void SaldoInicial_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key ==Key.Enter)
        {
            btnAbrirCaixa.Command.Execute(null);
        }
    }

    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            DialogResult = false;
        }
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }
}
