/*
 * Search window sized from the primary screen that hands its DataGrid to whoever opens it. A
 * CloseSearhDialogMsg on the default WeakReferenceMessenger sets DialogResult true and Close_Click
 * sets it false; either assignment closes a window shown with ShowDialog.
 */
using CommunityToolkit.Mvvm.Messaging;
using Single.Messages;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Single.Controls
{
    /// <summary>
    /// Lógica interna para SearchMovimentoDialog.xaml
    /// </summary>
    public partial class SearchMovimentoDialog : Window
    {
        public SearchMovimentoDialog()
        {
            WeakReferenceMessenger.Default.Register<CloseSearhDialogMsg>(this, (r, m) =>
                { DialogResult = true; });
            InitializeComponent();

            double screenHeight = SystemParameters.PrimaryScreenHeight;
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            // At 1920×1080 the window comes out 1440 wide and 756 high.
            double windowHeight = screenHeight * 0.7;
            double windowWidth = screenWidth * 0.75;
            this.Height = windowHeight;
            this.Width = windowWidth;
        }

        /// <summary>
        /// Drops the constructor's registration so later messages skip this instance.
        /// </summary>
        public void UnregisterMessages()
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        public DataGrid GetDataGrid()
        {
            return datagrid;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }


    }
}
