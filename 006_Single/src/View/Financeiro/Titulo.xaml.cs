/*
 * Record editor on CadastroBase with the dialog layout switch, plus three click handlers that each
 * reach into the TituloViewModel behind DataContext to reset one of its states.
 */
using MahApps.Metro.Controls;
using Single.Controls;
using Single.ViewModel;
using System.Windows;

namespace Single.View.Financeiro;

/// <summary>
/// Interaction logic for Titulo.xaml
/// </summary>
public partial class Titulo : CadastroBase<Dominio.DTO.TituloDTO>
{
    public Titulo() : this(false)
    {
    }

    /// <summary>
    /// Here dialog has no default value, so the parameterless constructor is the only way to create
    /// the form without an argument.
    /// </summary>
    public Titulo(bool dialog)
    {
        InitializeComponent();
        _dialog = dialog;

        if (_dialog)
        {
            this.btnVoltar.Visibility = Visibility.Hidden;
            this.btnCancelar.Visibility = Visibility.Hidden;
            this.btnAbrir.Visibility = Visibility.Visible;
        }

        SetDataContext();
    }

    /// <summary>
    /// Unlike the other two handlers, this one calls a method on the view model, passing null,
    /// rather than setting a flag.
    /// </summary>
    private void CloseLancamentos_Click(object sender, RoutedEventArgs e)
    {
        (this.DataContext as TituloViewModel).Lancamentos(null);
    }

    private void CloseSelectionItemTitulo_Click(object sender, RoutedEventArgs e)
    {
        (this.DataContext as TituloViewModel).SelectingItemTitulo = false;
    }

    private void CloseAddingLancamento_Click(object sender, RoutedEventArgs e)
    {
        (this.DataContext as TituloViewModel).AddingLancamentos = false;
    }
}
