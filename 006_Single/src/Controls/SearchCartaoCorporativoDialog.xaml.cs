/*
 * A modal search dialog built around a data grid: it sizes itself to part of the primary screen,
 * sets DialogResult from its buttons or from a close message, and lets Enter in the search box run
 * the search button's command.
 */
using CommunityToolkit.Mvvm.Messaging;
using System.Windows;
using System.Windows.Input;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for SearchCartaoCorporativoDialog.xaml
    /// </summary>
    public partial class SearchCartaoCorporativoDialog : Window
    {
        public SearchCartaoCorporativoDialog()
        {
            // Any CloseSearhDialogMsg sent through the default messenger sets DialogResult to
            // true, which closes the dialog; UnregisterMessages removes this registration.
            WeakReferenceMessenger.Default.Register<Single.Messages.CloseSearhDialogMsg>(this, (r, m) => { this.DialogResult = true; });

            InitializeComponent();
            Double ALTURATELA = System.Windows.SystemParameters.PrimaryScreenHeight;//1080 PADRÃO FULLHD
            Double LARGURATELA = System.Windows.SystemParameters.PrimaryScreenWidth;// 1920  PADRÃO FULLHD
            // The dialog takes half the screen height and 60% of its width, for example 540 by
            // 1152 on a 1080 by 1920 screen.
            Double ALTURADESEJADA = ALTURATELA * .5;
            Double LARGURADESEJADA = LARGURATELA * .60;
            this.Height = ALTURADESEJADA;
            this.Width = LARGURADESEJADA;
            this.txtSearch.Focus();
        }
        public void UnregisterMessages()
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }
        public DataGrid GetDataGrid() => datagrid;

        private void Close_Click(object sender, RoutedEventArgs e) => DialogResult = false;

        private void Ok_Click(object sender, RoutedEventArgs e) => DialogResult = true;

        private void txtSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Enter)
            {
                btn_search.Command.Execute(null);
            }
        }
    }
}
