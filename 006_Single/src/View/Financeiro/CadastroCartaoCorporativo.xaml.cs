/*
 * Registration form for corporate cards, built on CadastroBase<CartaoCorporativoDTO>, which can be
 * opened as a normal page or as a dialog.
 */
using Dominio.DTO;
using Single.Controls;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Financeiro;

/// <summary>
/// Lógica interna para CadastroCartaoCorporativo.xaml
/// </summary>
public partial class CadastroCartaoCorporativo : CadastroBase<CartaoCorporativoDTO>
{
    /// <summary>
    /// With no argument the form opens in normal page mode.
    /// </summary>
    public CadastroCartaoCorporativo() : this(false)
    {
    }

    public CadastroCartaoCorporativo(bool dialog)
    {
        InitializeComponent();
        _dialog = dialog;
        if (_dialog)
        {
            // In dialog mode, the back button gives way to the open button.
            btnVoltar.Visibility = System.Windows.Visibility.Collapsed;
            btnAbrir.Visibility = System.Windows.Visibility.Visible;
        }
        SetDataContext();
    }
}
