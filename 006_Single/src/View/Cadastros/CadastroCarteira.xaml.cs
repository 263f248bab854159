/*
 * Code-behind for a WPF registration screen bound to CarteiraDTO through CadastroBase. Its
 * constructors load the XAML, choose dialog or normal mode, then set the data context.
 */
using Dominio;
using Dominio.DTO;
using Single.Controls;
using System.Windows;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Lógica interna para CadastroCarteira.xaml
    /// </summary>
    public partial class CadastroCarteira : CadastroBase<CarteiraDTO>
    {
        /// <summary>
        /// The parameterless form opens the screen in normal mode.
        /// </summary>
        public CadastroCarteira() : this(false) { }

        public CadastroCarteira(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                btnVoltar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;            
            }
            
            SetDataContext();
        }
    }
}
