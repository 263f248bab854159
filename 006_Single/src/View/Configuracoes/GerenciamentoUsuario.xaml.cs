/*
 * WPF page bound to a GerenciamentoUsuarioViewModel from the app's service container; the close
 * button or Escape ends insert mode by setting Inserting to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;


namespace Single.View.Configuracoes
{
    public partial class GerenciamentoUsuario : Page
    {
        public GerenciamentoUsuario()
        {
            InitializeComponent();
            this.DataContext = App.Current.Services?.GetService<GerenciamentoUsuarioViewModel>();
        }

        private void CloseInserting_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as GerenciamentoUsuarioViewModel).Inserting = false;
        }

        /// <summary>
        /// PreviewKeyDown tunnels from the page down, so Escape reaches this handler before the
        /// focused child control sees it.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                (this.DataContext as GerenciamentoUsuarioViewModel).Inserting = false;
            }
        }
    }
}
