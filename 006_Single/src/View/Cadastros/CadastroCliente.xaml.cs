/*
 * Code-behind for a screen typed on ClienteDTO via CadastroBase. It opens as a normal page, or as
 * a dialog with different buttons when dialog is true.
 */
using Dominio;
using Dominio.DTO;
using Helper;
using Single.Controls;
using System;
using System.Windows;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Lógica interna para CadastroCliente.xaml
    /// </summary>
    public partial class CadastroCliente : CadastroBase<ClienteDTO>
    {
        public CadastroCliente() : this(false) { }

        public CadastroCliente(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                // Hidden rather than Collapsed keeps the back button's layout space, so the other
                // controls do not shift.
                btnVoltar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
