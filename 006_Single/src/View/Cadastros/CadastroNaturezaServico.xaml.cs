/*
 * Edit page for NaturezaServicoDTO records that can also be opened as a dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Cadastros
{
    public partial class CadastroNaturezaServico : Single.View.CadastroBase<Dominio.DTO.NaturezaServicoDTO>
    {
        public CadastroNaturezaServico() : this(false)
        {
        }

        public CadastroNaturezaServico(bool dialog)
        {
            // Runs first because btnVoltar and btnAbrir are null until the XAML is loaded here.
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
