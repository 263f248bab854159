/*
 * Edit page for TipoPagamentoDTO records, usable as a page or as a dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Cadastros
{
    public partial class CadastroTipoPagamento : Single.View.CadastroBase<Dominio.DTO.TipoPagamentoDTO>
    {
        public CadastroTipoPagamento() : this(false)
        {
        }

        public CadastroTipoPagamento(bool dialog)
        {
            // Loads the XAML first, so btnVoltar and btnAbrir exist before their visibility is
            // changed.
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                btnVoltar.Visibility = Visibility.Collapsed;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
