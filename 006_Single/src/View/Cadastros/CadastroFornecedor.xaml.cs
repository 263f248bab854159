/*
 * Code-behind for the FornecedorDTO screen on CadastroBase. It opens as a normal page by default,
 * or as a dialog that shows btnAbrir instead of btnVoltar.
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
    /// Lógica interna para CadastroFornecedor.xaml
    /// </summary>
    public partial class CadastroFornecedor : CadastroBase<FornecedorDTO>
    {
        public CadastroFornecedor() : this(false) { }
        
        public CadastroFornecedor(bool dialog)
        {
            InitializeComponent();
            // The flag is stored before SetDataContext, so it already holds its final value when
            // that call runs.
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
