/*
 * Edit form on CadastroBase with the same dialog or standalone switch as its siblings, plus a
 * keyboard shortcut that sends focus from a text box to the cbDominio combo box.
 */
using MahApps.Metro.Controls;
using Single.Controls;
using Single.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace Single.View.Configuracoes;

/// <summary>
/// Interaction logic for CadastroConfiguracaoEmail.xaml
/// </summary>
public partial class CadastroConfiguracaoEmail : CadastroBase<Dominio.DTO.ConfiguracaoEmailDTO>
{
    public CadastroConfiguracaoEmail() : this(false)
    {
    }

    public CadastroConfiguracaoEmail(bool dialog = false)
    {
        InitializeComponent();
        _dialog = dialog;

        if (_dialog)
        {
            this.btnVoltar.Visibility = Visibility.Hidden;
            this.btnAbrir.Visibility = Visibility.Visible;
        }

        SetDataContext();
    }

    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Home)
        {
            this.cbDominio.Focus();
            // Marking the tunnelling event handled stops the TextBox from also moving its caret to
            // the start of the text.
            e.Handled = true;
        }
    }
}
