/*
 * Edit form on the generic CadastroBase; the constructor builds the XAML, records whether it runs
 * as a dialog, swaps buttons for that mode, then calls SetDataContext.
 */
using MahApps.Metro.Controls;
using Single.Controls;
using Single.ViewModel;
using System.Windows;

namespace Single.View.Configuracoes;

/// <summary>
/// Interaction logic for CadastroConfiguracaoPdv.xaml
/// </summary>
public partial class CadastroConfiguracaoPdv : CadastroBase<Dominio.DTO.ConfiguracaoPdvDTO>
{
    /// <summary>
    /// A call with no arguments lands here and gets the non-dialog layout.
    /// </summary>
    public CadastroConfiguracaoPdv() : this(false)
    {
    }

    public CadastroConfiguracaoPdv(bool dialog = false)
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
}
