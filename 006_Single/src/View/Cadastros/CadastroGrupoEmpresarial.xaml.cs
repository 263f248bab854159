/*
 * Code-behind for the GrupoEmpresarialDTO screen on CadastroBase, with a default normal mode and a
 * dialog mode that changes which buttons show.
 */
using Dominio.DTO;
using Single.Controls;
using System;
using System.Windows;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Lógica interna para CadastroGrupoEmpresarial.xaml
    /// </summary>
    public partial class CadastroGrupoEmpresarial : CadastroBase<GrupoEmpresarialDTO>
    {
        public CadastroGrupoEmpresarial() : this(false) { }

        public CadastroGrupoEmpresarial(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                // Hidden keeps the button's space in the layout, unlike Collapsed.
                btnVoltar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
