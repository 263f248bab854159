/*
 * Edit page for NaturezaTituloDTO records, built the same way whether used as a page or as a
 * dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Cadastros
{
    public partial class CadastroNaturezaTitulo : Single.View.CadastroBase<Dominio.DTO.NaturezaTituloDTO>
    {
        public CadastroNaturezaTitulo() : this(false)
        {
        }

        public CadastroNaturezaTitulo(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            // In dialog mode btnVoltar is collapsed and btnAbrir made visible; otherwise both keep
            // their XAML settings.
            if (_dialog)
            {
                btnVoltar.Visibility = Visibility.Collapsed;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
