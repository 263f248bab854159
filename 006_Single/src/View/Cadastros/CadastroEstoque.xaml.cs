/*
 * Code-behind for the EstoqueDTO registration screen over CadastroBase. The bool constructor
 * chooses dialog mode, and the default constructor passes false.
 */
using Dominio.DTO;
using Single.Controls;
using System.Windows;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Lógica interna para CadastroEstoque.xaml
    /// </summary>
    public partial class CadastroEstoque : CadastroBase<EstoqueDTO>
    {
        public CadastroEstoque() : this(false) { }

        public CadastroEstoque(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                // In dialog mode btnAbrir replaces btnVoltar; otherwise both keep their XAML
                // visibility.
                btnVoltar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
