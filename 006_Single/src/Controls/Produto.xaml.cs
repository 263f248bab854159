/*
 * Code-behind for a WPF window that only loads its XAML markup.
 */
using System.Windows;

namespace Single.Controls
{
    public partial class Produto  : Window
    {
        public Produto() { InitializeComponent(); }

    }
}
