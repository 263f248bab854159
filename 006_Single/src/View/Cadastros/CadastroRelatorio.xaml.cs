/*
 * Edit page for RelatorioDTO records, shown either as a page or as a dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Cadastros
{
    public partial class CadastroRelatorio : Single.View.CadastroBase<Dominio.DTO.RelatorioDTO>
    {
        public CadastroRelatorio() : this(false)
        {
        }

        public CadastroRelatorio(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                // Dialog mode swaps the buttons: btnVoltar is collapsed and btnAbrir is shown
                // instead.
                btnVoltar.Visibility = Visibility.Collapsed;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
