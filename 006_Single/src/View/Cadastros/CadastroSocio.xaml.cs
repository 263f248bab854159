/*
 * Edit page for SocioDTO records that runs as a page by default or as a dialog when passed true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Interação lógica para CadastroSocio.xaml
    /// </summary>
    public partial class CadastroSocio : Single.View.CadastroBase<Dominio.DTO.SocioDTO>
    {
        public CadastroSocio() : this(false)
        {
        }

        public CadastroSocio(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            // Only dialog mode changes the buttons; in page mode both keep their XAML visibility.
            if (_dialog)
            {
                btnVoltar.Visibility = Visibility.Collapsed;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
