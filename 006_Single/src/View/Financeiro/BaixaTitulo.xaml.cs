/*
 * Modal window for recording settlements of a title, working against the BaixaTituloViewModel that
 * serves as its DataContext. On opening it sizes itself from the primary screen and focuses the
 * settlement-type box. Enter then moves focus from that box to the carteira box when it is
 * visible, or to the conta box otherwise, and from either of those to the value field. Save closes
 * the window with a true result only when a date is set and at least one real item exists, while
 * Close or Escape in the value field returns false.
 */
using Single.Helper;
using Single.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Single.View.Financeiro;

public partial class BaixaTitulo : Window
{
    public BaixaTitulo()
    {
        InitializeComponent();

        var screenHeight = SystemParameters.PrimaryScreenHeight;
        var screenWidth = SystemParameters.PrimaryScreenWidth;
        // A 1920×1080 screen gives a window of 1632×648.
        var height = screenHeight * 0.6;
        var width = screenWidth * 0.85;

        Height = height;
        Width = width;
        cbTipoBaixa.Focus();
    }

    private void Close_Click(object sender, RoutedEventArgs e) => DialogResult = false;

    private void Save_Click(object sender, RoutedEventArgs e)
    {
        if (((BaixaTituloViewModel)DataContext).DataBaixa == null)
        {
            DialogHelper.MessageBox($"Informe uma data para a baixa");
            return;
        }
        // Filler rows are ignored, so a list with only filler rows counts as having no
        // settlements.
        if (((BaixaTituloViewModel)DataContext).Items?.Where(x => !x.Filler).Count() == 0)
        {
            DialogHelper.MessageBox($"Nenhuma baixa adicionada");
            return;
        }
        // Setting DialogResult on a window shown with ShowDialog closes it and hands the value
        // back to the caller.
        DialogResult = true;
    }

    private void Button_Click(object sender, RoutedEventArgs e) => cbTipoBaixa.Focus();

    private void CurrencyTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape) DialogResult = false;
    }

    private void cbTipoBaixa_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            // The carteira box is skipped when it is hidden.
            if (cbCarteira.IsVisible)
                cbCarteira.Focus();
            else
                cbConta.Focus();
        }
    }

    private void cbCarteiraConta_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
            crtValor.Focus();
    }

    /// <summary>
    /// The cast throws if DataContext is not a BaixaTituloViewModel.
    /// </summary>
    private void CloseReferenciando_Click(object sender, RoutedEventArgs e) => ((BaixaTituloViewModel)DataContext).Referenciado();

    private void CloseAddingBaixados_Click(object sender, RoutedEventArgs e) => ((BaixaTituloViewModel)DataContext).AddingBaixados = false;
}
