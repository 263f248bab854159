/*
 * Modal prompt for a CPF or CNPJ number using a masked text box. The IsCpf and IsCnpj flags switch
 * the input mask. Ok pushes the box's text into Cpf and closes with true only when the value
 * passes either the CPF or the CNPJ check.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.Extensions;
using Single.Controls.MaskedTextBox;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Single.Controls
{
    public partial class CpfDialog : Window, INotifyPropertyChanged
    {
        public CpfDialog()
        {
            InitializeComponent();
            OkCommand = new(Ok);
            IsCpf = true;
            this.DataContext = this;
            // Focus is queued at Input priority so it runs after the window has loaded. Focusing
            // the box directly in the constructor would happen before it can take keyboard focus.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(() =>
            {
                cpfText.Focus();
                System.Windows.Input.Keyboard.Focus(cpfText);
            }));
        }


        private void Ok()
        {
            // The binding is flushed by hand so Cpf holds the latest text even if the binding's
            // normal update has not fired yet.
            cpfText.GetBindingExpression(MaskedTextBox.MaskedTextBox.TextProperty).UpdateSource();
            // The value is accepted if either IsCpf or IsCnpj returns true. When neither does, the
            // dialog simply stays open.
            var isValid = new[] { Cpf.IsCpf(), Cpf.IsCnpj() }.Contains(true);
            if (!isValid)
                return;
            this.DialogResult = true;
        }

        public RelayCommand OkCommand { get; set; }

        private bool isCpf;
        public bool IsCpf
        {
            get { return isCpf; }
            // Setting this to true switches to the CPF mask. Setting it to false leaves the mask
            // unchanged, since the CNPJ setter supplies its own. The setter touches cpfText, so it
            // needs InitializeComponent to have run first, as the constructor ensures.
            set { isCpf = value; if (value) Mask = "000,000,000-00";
                cpfText.Focus();
                RaisePropertyChanged();
            }
        }

        private bool isCnpj;
        public bool IsCnpj
        {
            get { return isCnpj; }
            set { isCnpj = value; if (value) Mask = "00,000,000/0000-00"; RaisePropertyChanged(); }
        }

        private string mask;
        public string Mask
        {
            get { return mask; }
            set { mask = value; RaisePropertyChanged(); }
        }

        private string cpf;
        public string Cpf
        {
            get { return cpf; }
            set { cpf = value; RaisePropertyChanged(); }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
