/*
 * Movement form built on the generic CadastroBase over MovimentoDTO that opens either as a normal
 * page or as a dialog. Dialog mode hides the back and cancel buttons and shows the open button
 * before SetDataContext runs.
 */
using Single.ViewModel;

namespace Single.View.Movimentos
{
    /// <summary>
    /// Interação lógica para Movimento.xaml
    /// </summary>
    public partial class Movimento : Single.View.CadastroBase<Dominio.DTO.MovimentoDTO>
    {
        public Movimento() : this(false)
        {
        }

        public Movimento(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;

            if (_dialog)
            {
                btnVoltar.Visibility = System.Windows.Visibility.Collapsed;
                btnCancelar.Visibility = System.Windows.Visibility.Collapsed;
                btnAbrir.Visibility = System.Windows.Visibility.Visible;
            }
            SetDataContext();
        }

        private void CloseErrors_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A DataContext of any other type makes the click a no-op.
            var vm = DataContext as MovimentoViewModel;
            if (vm == null) return;

            vm.IsInvalid = false;
        }

    }
}
