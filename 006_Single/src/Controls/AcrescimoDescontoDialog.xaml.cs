/*
 * A modal window where the user enters a decimal amount under the heading "Acréscimo" or
 * "Desconto", and the caller learns whether it was confirmed. The constructor picks the heading
 * from the enum value, seeds the amount and queues focus for the input box. Response becomes true
 * through the OK button or Enter in the value box. It becomes false through the No button, the
 * close button or Escape. After the window closes, the caller reads Response together with
 * AcrescimoDesconto.
 */
using Single.Model;
using Single.Model.Enumerations;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for AcrescimoDescontoDialog.xaml
    /// </summary>
    public partial class AcrescimoDescontoDialog : Window
    {
        /// <summary>
        /// Backing field for the AcrescimoDesconto property, holding the amount the input box
        /// edits.
        /// </summary>
        decimal acrescimoDesconto;
        public AcrescimoDescontoDialog(AcrescimoDesconto acrescimoDesconto, decimal valor)
        {
            InitializeComponent();
            DataContext = this;

            // Any enum value other than Acrescimo gets the "Desconto" heading.
            if(acrescimoDesconto == Single.Model.Enumerations.AcrescimoDesconto.Acrescimo)
            {
                title.Text = "Acréscimo";
            }
            else
            {
                title.Text = "Desconto";
            }

            AcrescimoDesconto = valor;

            // Focus is queued on the dispatcher at Render priority, so it runs after the
            // constructor returns and not while the window is still being built.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, () => txtAcrescimo.Focus());
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            Response = true;
            Close();
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            Response = false;
            Close();
        }

        /// <summary>
        /// True only after OK or Enter in the value box; every other close path sets false first.
        /// </summary>
        public bool Response { get; set; }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Response = false;
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Response = false;
                Close();
            }
        }

        public decimal AcrescimoDesconto
        {
            get
            {
                return this.acrescimoDesconto;
            }
            set
            {
                this.acrescimoDesconto = value;
                this.RaisePropertyChanged("AcrescimoDesconto");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Enter is marked handled so the text box does no further processing on it, then it
        /// confirms the same way OK does.
        /// </summary>
        private void Valor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                e.Handled = true;
                Response = true;
                Close();
            }
        }
    }
}
