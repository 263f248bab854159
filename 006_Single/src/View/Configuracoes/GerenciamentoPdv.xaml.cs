/*
 * WPF page bound to a GerenciamentoPdvViewModel resolved from ServicesDialog rather than Services;
 * Escape or the close button ends insert mode by clearing Inserting.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Configuracoes
{
    public partial class GerenciamentoPdv : Page
    {
        public GerenciamentoPdv()
        {
            InitializeComponent();
            this.DataContext = App.Current.ServicesDialog?.GetService<GerenciamentoPdvViewModel>();
        }

        /// <summary>
        /// PreviewKeyDown tunnels from the page down, so Escape reaches this handler even while a
        /// child input holds focus.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                (this.DataContext as GerenciamentoPdvViewModel).Inserting = false;
            }
        }

        private void CloseInserting_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as GerenciamentoPdvViewModel).Inserting = false;
        }
    }
}
