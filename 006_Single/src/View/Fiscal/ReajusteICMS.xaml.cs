/*
 * Form for ICMS readjustment, built on CadastroBase<ReajusteICMSDTO>, which can open as a page or
 * as a dialog.
 */
using Dominio.DTO;
using Single.Controls;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Fiscal;

/// <summary>
/// Lógica interna para ReajusteICMS.xaml
/// </summary>
public partial class ReajusteICMS : CadastroBase<ReajusteICMSDTO>
{
    public ReajusteICMS() : this(false)
    {
    }

    public ReajusteICMS(bool dialog)
    {
        InitializeComponent();
        // Unlike the other registration forms, dialog mode here changes no button visibility.
        _dialog = dialog;
        SetDataContext();
    }
}
