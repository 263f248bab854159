/*
 * Edit page for NcmDTO records that works as a page or, when constructed with true, as a dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Cadastros
{
    public partial class CadastroNcm : Single.View.CadastroBase<Dominio.DTO.NcmDTO>
    {
        /// <summary>
        /// Chains here with false, so page mode is the default.
        /// </summary>
        public CadastroNcm() : this(false)
        {
        }

        public CadastroNcm(bool dialog)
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
