/*
 * Shows a modal dialog with a description and an optional amount, and lets the user pick one of
 * three reconciliation entry kinds. The constructor sizes the window from the primary screen,
 * stores the inputs in change-notifying properties and binds the window to itself. When the window
 * is shown with ShowDialog, each choice button stores its kind and sets DialogResult to true,
 * which closes it. Escape and the close button set false and leave TipoLancamentoConciliacao
 * unset, so callers should read it only after a true result.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Single.Model;

namespace Single.Controls
{
    public partial class SelectTipoLancamentoConciliacao : Window, INotifyPropertyChanged
    {
        public SelectTipoLancamentoConciliacao(string descricao, decimal? valor)
        {
            InitializeComponent();
            var h = SystemParameters.PrimaryScreenHeight;   // Fetches height
            var w = SystemParameters.PrimaryScreenWidth;    // Fetches width
            // On a 1920 by 1080 screen this gives a height of 270 and a width of 384.
            var H = h * 25 / 100;                           // Sets Height to n Percentile
            var W = w * 20 / 100;                           // Sets Width to n Percentile
            this.Height = H;                                // Sets Window Height
            this.Width = W;                                 // Sets Window Width
            this.Descricao = descricao;
            this.Valor = valor;
            // The window is its own binding source, so the XAML resolves Descricao and Valor
            // against these properties.
            DataContext = this;                
        }

        private string descricao;
        public string Descricao
        {
            get { return descricao; }
            set
            {
                descricao = value;
                RaisePropertyChanged();
            }
        }

        private decimal? valor;
        public decimal? Valor
        {
            get { return valor; }
            set
            {
                valor = value;
                RaisePropertyChanged();
            }
        }

        public TipoLancamentoConciliacao TipoLancamentoConciliacao { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass no string.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string? name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The preview event tunnels, so Escape is caught before a focused child control can handle
        /// it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BaixaTituloClick(object sender, RoutedEventArgs e)
        {
            this.TipoLancamentoConciliacao = TipoLancamentoConciliacao.BaixaTitulo;
            this.DialogResult = true;
        }
        
        private void TransferenciaClick(object sender, RoutedEventArgs e)
        {
            this.TipoLancamentoConciliacao = TipoLancamentoConciliacao.Transferencia;
            this.DialogResult = true;
        }
        
        private void LancamentoFinanceiroClick(object sender, RoutedEventArgs e)
        {
            this.TipoLancamentoConciliacao = TipoLancamentoConciliacao.Lancamento;
            this.DialogResult = true;
        }
    }
}
