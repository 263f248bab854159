/*
 * Dialog that shows a Pix payment for confirmation, or only for viewing, and acts as its own
 * binding source by implementing INotifyPropertyChanged for PixDTO and Modal. The constructor
 * sizes the window from the primary screen, hides confirm in view mode, and hides print when no
 * printer name is given. Cancel and confirm both raise a yes-or-no prompt with Modal set to true
 * around it, and only a true answer sets DialogResult. In view mode, cancelling closes without
 * asking. Printing builds a QR image from PixCode, captioned with the key and amount, and sends it
 * to the named printer.
 */
using Dominio.DTO;
using Pix;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using System.Windows.Controls;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Single.View.Pagamento
{
    /// <summary>
    /// Interação lógica para Pix.xaml
    /// </summary>
    public partial class Pix : Window, INotifyPropertyChanged
    {
        public Pix(PixDTO pix, string printer, bool visualizando)
        {
            InitializeComponent();

            var h = System.Windows.SystemParameters.PrimaryScreenHeight;
            var w = System.Windows.SystemParameters.PrimaryScreenWidth;

            // On 1920x1080 this gives 768 wide and 702 tall.
            var height = h * 0.65;
            var width = w * 0.4;

            Height = height;
            Width = width;

            DataContext = this;

            PixDTO = pix;
            _visualizando = visualizando;
            _printer = printer;

            if (visualizando)
            {
                btnConfirmar.Visibility = Visibility.Collapsed;
                Grid.SetColumn(btnImprimir, 2);
            } 

            btnImprimir.Visibility = string.IsNullOrWhiteSpace(printer) ? Visibility.Collapsed : Visibility.Visible;

            Loaded += Pix_Loaded;
        }
        private void Pix_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is posted at Input priority so it lands after the Loaded handling has
            // finished.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(() =>
            {
                btnConfirmar.Focus();
                Keyboard.Focus(btnConfirmar);
            }));
        }
        private bool _visualizando;
        private string _printer;

        private bool modal;
        public bool Modal
        {
            get => modal;
            set
            {
                modal = value;
                RaisePropertyChanged();
            }
        }

        private PixDTO pixDTO;
        public PixDTO PixDTO
        {
            get => pixDTO;
            set
            {
                pixDTO = value;
                RaisePropertyChanged();
            }

        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Cancelar();
        }
        private void Cancelar()
        {
            if (_visualizando)
            {
                DialogResult = false;
            } else
            {
                Modal = true;
                // Modal is true only while the prompt is open, letting bindings react to it.
                var result = DialogHelper.YesOrNo("Deseja realmente cancelar esta operação?");
                Modal = false;

                // Any answer other than true keeps the window open.
                if (result == true)
                {
                    DialogResult = false;
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Cancelar();
            }
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            Modal = true;
            var result = DialogHelper.YesOrNo("Confirmar esta operação?");
            Modal = false;

            if (result == true)
                DialogResult = true;
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(PixDTO?.PixCode);
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires a QrCode, but the image is regenerated from PixCode rather than
            // reused.
            if (PixDTO == null || PixDTO.QrCode == null) return;
            // The C format uses the current culture's currency, so for example 10.5 becomes $10.50
            // under en-US.
            var msg = $"Chave: {PixDTO.Chave}\n{PixDTO.Valor:C}";
            var qrcode = PixGenerator.GerarQrCode(PixDTO.PixCode!, msg);
            MemoryStream ms = new MemoryStream(qrcode);
            PrinterHelper.PrintImg( ms, _printer, 1);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so Modal and PixDTO raise change
        /// notifications without string literals.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
