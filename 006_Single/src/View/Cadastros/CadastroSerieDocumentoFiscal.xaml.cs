/*
 * Edit page for SerieDocumentoFiscalDTO records; the bool constructor chooses page mode or dialog
 * mode, and dialog mode collapses btnVoltar and shows btnAbrir.
 */
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Cadastros
{
    public partial class CadastroSerieDocumentoFiscal : Single.View.CadastroBase<Dominio.DTO.SerieDocumentoFiscalDTO>
    {
        public CadastroSerieDocumentoFiscal() : this(false)
        {
        }

        public CadastroSerieDocumentoFiscal(bool dialog)
        {
            // Must come before the visibility changes, which use controls named in the XAML.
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
