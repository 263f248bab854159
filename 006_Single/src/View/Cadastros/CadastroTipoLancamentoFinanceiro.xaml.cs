/*
 * Edit page for TipoLancamentoFinanceiroDTO records, shown either as a page or as a dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Cadastros
{
    public partial class CadastroTipoLancamentoFinanceiro : Single.View.CadastroBase<Dominio.DTO.TipoLancamentoFinanceiroDTO>
    {
        public CadastroTipoLancamentoFinanceiro() : this(false)
        {
        }

        /// <summary>
        /// Pass true to open as a dialog, where btnVoltar is collapsed and btnAbrir is shown in its
        /// place.
        /// </summary>
        public CadastroTipoLancamentoFinanceiro(bool dialog)
        {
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
