/*
 * Record editor on CadastroBase; in dialog mode it hides the back and cancel buttons and shows the
 * open button, then calls SetDataContext last.
 */
using MahApps.Metro.Controls;
using Single.Controls;
using Single.ViewModel;
using System.Windows;

namespace Single.View.Financeiro;

/// <summary>
/// Interaction logic for LancamentoFinanceiro.xaml
/// </summary>
public partial class LancamentoFinanceiro : CadastroBase<Dominio.DTO.LancamentoFinanceiroDTO>
{
    public LancamentoFinanceiro() : this(false)
    {
    }

    public LancamentoFinanceiro(bool dialog)
    {
        // Must run first, because btnVoltar, btnCancelar and btnAbrir are null until the XAML is
        // loaded.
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
}
