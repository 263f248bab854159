/*
 * Product dialog for ProdutosPdvViewModel, sized to 75% of the primary screen's height and 62.5%
 * of its width. On a 1920×1080 screen that gives 810 by 1200. The confirm and close buttons set
 * DialogResult true or false, which ends ShowDialog. A mouse press anywhere closes the flyout.
 */
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Microsoft.Extensions.DependencyInjection;
using Single.Messages;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.PDV
{
    /// <summary>
    /// Lógica interna para produtos.xaml
    /// </summary>
    public partial class Produtos : MahApps.Metro.Controls.MetroWindow
    {
        public Produtos()
        {
            InitializeComponent();

            DataContext = App.Current.Services?.GetService<ProdutosPdvViewModel>();

            var screenHeight = SystemParameters.PrimaryScreenHeight;
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            var h = screenHeight * 0.75;
            var w = screenWidth * 0.625;
           
            Height = h;
            Width = w;

            // Deferred to Render priority so the search box is cleared and focused after the
            // window's initial layout is queued.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                txtSearch.Clear();
                txtSearch.Focus();
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            flyout.IsOpen = false;
        }
    }
}
