/*
 * Registration form for transfers, built on CadastroBase<TransferenciaDTO>, which runs either as a
 * page or as a dialog.
 */
using Dominio.DTO;
using Single.Controls;
using Single.Helper;
using Single.Model;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Financeiro;

/// <summary>
/// Lógica interna para CadastroTransferencia.xaml
/// </summary>
public partial class CadastroTransferencia : CadastroBase<TransferenciaDTO>
{
    /// <summary>
    /// With no argument the form opens in normal page mode.
    /// </summary>
    public CadastroTransferencia() : this(false)
    {
    }

    public CadastroTransferencia(bool dialog)
    {
        InitializeComponent();
        _dialog = dialog;
        if (_dialog)
        {
            // In dialog mode, the back and cancel buttons are hidden and only the open button is
            // shown for leaving the form.
            btnVoltar.Visibility = System.Windows.Visibility.Collapsed;
            btnCancelar.Visibility = System.Windows.Visibility.Collapsed;
            btnAbrir.Visibility = System.Windows.Visibility.Visible;
        }
        SetDataContext();
    }
}
