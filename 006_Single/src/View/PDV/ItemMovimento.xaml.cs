/*
 * A modal item editor whose size is capped at 75% of the primary screen's height and 40% of its
 * width. Save calls Confirm on the ItemMovimentoViewModel that must already be in DataContext,
 * then closes with true.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.PDV
{
    public partial class ItemMovimento : Window
    {
        public ItemMovimento()
        {
            InitializeComponent();

            var screenHeight = SystemParameters.PrimaryScreenHeight;
            var sWidth = SystemParameters.PrimaryScreenWidth;

            var scHeight = screenHeight * 0.75; 
            var scWidth = sWidth * 0.40;

            // Only maximums are set here, so the actual Height and Width come from the window's
            // other settings, within these caps.
            MaxHeight = scHeight;
            MaxWidth = scWidth;
        }


        private void Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        private void Save_Click(object sender, System.Windows.RoutedEventArgs e)
        {
                (DataContext as ItemMovimentoViewModel).Confirm();

            this.DialogResult = true;

        }
    }
}
