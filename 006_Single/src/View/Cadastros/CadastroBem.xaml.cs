/*
 * Edit page for BemDTO built on CadastroBase; both constructors load the XAML first and finish
 * with SetDataContext.
 */
using Dominio.DTO;
using Single.Controls;

namespace Single.View.Cadastros;

public partial class CadastroBem : CadastroBase<BemDTO>
{
    public CadastroBem()
    {
        InitializeComponent();

        SetDataContext();
    }
    public CadastroBem(bool dialog)
    {
        // Must run before the dialog branch, which uses btnVoltar and btnAbrir.
        InitializeComponent();

        _dialog = dialog;
        // In dialog mode btnVoltar is Hidden, keeping its layout space, and btnAbrir is shown.
        if (_dialog)
        {
            btnVoltar.Visibility = System.Windows.Visibility.Hidden;
            btnAbrir.Visibility = System.Windows.Visibility.Visible;
        }

        SetDataContext();
    }
}
