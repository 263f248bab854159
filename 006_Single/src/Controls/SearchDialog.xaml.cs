/*
 * Presents a modal search window sized from the primary screen and ends it through DialogResult:
 * OK or a CloseSearhDialogMsg from the messenger yields true, while the close button or Escape
 * yields false. Enter in the search box runs the search button's command, and GetDataGrid hands
 * the results grid to callers.
 */
using CommunityToolkit.Mvvm.Messaging;
using Dominio.Info;
using Single.Messages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for SearchDialog.xaml
    /// </summary>
    public partial class SearchDialog : Window
    {
        public SearchDialog()
        {
            // The registration lasts until UnregisterMessages is called; setting DialogResult
            // closes the window only when it was opened with ShowDialog.
            WeakReferenceMessenger.Default.Register<CloseSearhDialogMsg>(this, (r, m) =>
            {
                DialogResult = true;
            });
            InitializeComponent();
            var height = SystemParameters.PrimaryScreenHeight;
            var width = SystemParameters.PrimaryScreenWidth;

            // On a 1920 by 1080 screen this gives a window 756 high and 1440 wide.
            var controlHeight = height * 0.7;
            var controlWidth = width * 0.75;

            Height = controlHeight;
            Width = controlWidth;

            txtSearch.Focus();
        }

        public void UnregisterMessages()
        {

            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        public DataGrid GetDataGrid()
        {
            return this.datagrid;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void txtSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                btn_search.Command.Execute(null);
            }
        }

        private void window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Marking the key handled keeps Escape from reaching the focused control before
                // the dialog closes.
                e.Handled = true;
                this.DialogResult = false;
            }
        }
    }
}
