/*
 * Code-behind binding FuncionarioDTO through CadastroBase. Its one constructor sets up the
 * controls, applies dialog mode if asked, and finishes with SetDataContext.
 */
using Dominio.DTO;
using Single.Controls;
using System;
using System.Windows;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Lógica interna para CadastroFuncionario.xaml
    /// </summary>
    public partial class CadastroFuncionario : CadastroBase<FuncionarioDTO>
    {
        public CadastroFuncionario() : this(false) { }

        public CadastroFuncionario(bool dialog)
        {
            // This creates the named controls, and the visibility changes below depend on it
            // having run.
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
