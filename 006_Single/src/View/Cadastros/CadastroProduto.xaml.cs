/*
 * Edit page for ProdutoDTO records that opens with focus in textGtin and moves it to textDescricao
 * on Enter.
 */
using System.Windows;
using System.Windows.Input;
using Dominio.DTO;

namespace Single.View.Cadastros
{
    public partial class CadastroProduto : Single.View.CadastroBase<ProdutoDTO>
    {
        public CadastroProduto() : this(false)
        {
        }

        public CadastroProduto(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                btnVoltar.Visibility = Visibility.Collapsed;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }

        private void Gtin_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter moves focus; other keys pass on to textGtin unhandled.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                textDescricao.Focus();
            }
        }

        /// <summary>
        /// Focusing waits for Loaded, since the control cannot take keyboard focus before it is
        /// shown.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            textGtin.Focus();
        }
    }
}
