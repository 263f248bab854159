/*
 * User-profile registration screen built on CadastroBase with PerfilUsuarioDTO. A constructor flag
 * switches it to dialog mode, which swaps the visible buttons before SetDataContext runs.
 */
using Dominio.DTO;
using Single.Controls;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Configuracoes
{

    /// <summary>
    /// Lógica interna para CadastroPerfilUsuario.xaml
    /// </summary>
    public partial class CadastroPerfilUsuario : CadastroBase<PerfilUsuarioDTO>
    {

        public CadastroPerfilUsuario() : this(false)
        {
        }

        public CadastroPerfilUsuario(bool dialog = false)
        {
            InitializeComponent();
            _dialog = dialog;
            // In dialog mode btnVoltar is hidden but keeps its layout space, and btnAbrir is shown
            // in its place.
            if (_dialog)
            {
                btnVoltar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;
            }
            SetDataContext();
        }
    }
}
