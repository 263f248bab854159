/*
 * A window that renders the given report when it is constructed and is dismissed with Escape or
 * the close button, both of which set a false dialog result.
 */
namespace Single.Controls
{
    using Dominio.Info;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class ReportViewer : Window
    {
        public ReportViewer(RelatorioInfo relatorioInfo)
        {
            InitializeComponent();
            
            double height = SystemParameters.PrimaryScreenHeight;
            double width = SystemParameters.PrimaryScreenWidth;

            // The size comes from the primary screen: on a 1920×1080 screen this gives a height of
            // 756 and a width of 864.
            this.Height = height * 0.7;
            this.Width = width * 0.45;
            
            reportRenderer.Render(relatorioInfo);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Setting DialogResult closes the window, and it is valid only when the window was
                // opened with ShowDialog.
                DialogResult = false;
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
