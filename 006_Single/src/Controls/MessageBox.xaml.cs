/*
 * Prompt window that shows a title and message and records the user's choice in Response. In
 * yes/no mode both buttons show; otherwise the OK button is collapsed and the remaining button
 * reads OK. Every closing path sets Response, and only OK_Click sets it true.
 */
using System.Windows;
using System.Windows.Input;

namespace Single.Controls
{
    /// <summary>
    /// Lógica interna para MessageBox.xaml
    /// </summary>
    public partial class MessageBox : Window
    {
        public MessageBox(string title, string message, bool yesOrNo)
        {
            InitializeComponent();
            btnOk.Focus();
            this.title.Text = title;
            this.message.Text = message;
            if (yesOrNo)
            {
                btnOk.Content = "Sim";
                btnCancelar.Content = "Não";
            }
            else
            {
                btnOk.Visibility = Visibility.Collapsed;
                btnCancelar.Content = "OK";
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            Response = true;
            this.Close();
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            Response = false;
            this.Close();
        }

        /// <summary>
        /// Stays false unless OK_Click ran, so callers can read true as a confirmed answer.
        /// </summary>
        public bool Response { get; set; }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Response = false;
            this.Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Response = false;
                this.Close();
            }
        }
    }
}
