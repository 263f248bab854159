/*
 * Dialog that edits the RPS data, the NFS-e number and the send and query returns of one NfseDTO,
 * binding to itself as data context. Each flat property reads through Nfse with null-conditional
 * access, writes straight into the nested objects, then raises its own change notice. SaveRetornos
 * sends the whole Nfse through the API client; Close_Click and Escape close without saving.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Extensions;
using Single.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Single.Controls
{
    /// <summary>
    /// Lógica interna para RetornosNfseDialog.xaml
    /// </summary>
    public partial class RetornosNfseDialog : Window, INotifyPropertyChanged
    {
        private NfseDTO nfse;

        public RetornosNfseDialog(NfseDTO nfse)
        {
            InitializeComponent();

            // XAML bindings resolve against the wrapper properties declared on this window.
            this.DataContext = this;
            SaveRetornosCommand = new RelayCommand(SaveRetornos);

            // The wrappers all derive from Nfse, but its setter raises only "Nfse", so the calls
            // below refresh each bound field by name once the object is in place.
            Nfse = nfse;

            // Lists the SituacaoLoteRps descriptions as strings; RetornoConsultaSituacaoLote
            // converts between these strings and the enum.
            ListaSituacaoLote = EnumExtensions.GetEnumListDescriptions<SituacaoLoteRps>(typeof(SituacaoLoteRps));

            RaisePropertyChanged("RpsSerie");
            RaisePropertyChanged("RpsNumero");
            RaisePropertyChanged("NfseNumero");
            RaisePropertyChanged("NfseCodigoVerificacao");

            RaisePropertyChanged("RetornoEnvioNumeroLote");
            RaisePropertyChanged("RetornoEnvioRecebimento");
            RaisePropertyChanged("RetornoEnvioProtocolo");

            RaisePropertyChanged("RetornoConsultaSituacaoLote");
            RaisePropertyChanged("MensagemRetornoConsulta");
        }

        public RelayCommand SaveRetornosCommand { get; set; }
        /// <summary>
        /// Close runs only after SaveNfse succeeds; a failed save shows its error and keeps the dialog open.
        /// </summary>
        private async void SaveRetornos()
        {
            var result = await ApiHandler.ServicoController().SaveNfse(Nfse);
            if (!result.IsSuccess)
            {
                DialogHelper.MessageBox(result.Error.Description);
                return;
            }
            Close();
        }


        public NfseDTO Nfse
        {
            get { return nfse; }
            set
            {
                nfse = value;
                RaisePropertyChanged("Nfse");
            }
        }

        /// <summary>
        /// Getters of these wrappers return null when Nfse or the nested object is missing; setters
        /// need Nfse and the nested object to already exist.
        /// </summary>
        public string? RpsNumero
        {
            get { return Nfse?.Rps?.Numero; }
            set
            {
                Nfse.Rps.Numero = value;
                RaisePropertyChanged("RpsNumero");
            }
        }

        public string? RpsSerie
        {
            get { return Nfse?.Rps?.Serie; }
            set
            {
                Nfse.Rps.Serie = value;
                RaisePropertyChanged("RpsSerie");
            }
        }

        public string? NfseNumero
        {
            get { return Nfse?.Numero; }
            set
            {
                Nfse.Numero = value;
                RaisePropertyChanged("NfseNumero");
            }
        }

        public string? NfseCodigoVerificacao
        {
            get { return Nfse?.CodigoVerificacao; }
            set
            {
                Nfse.CodigoVerificacao = value;
                RaisePropertyChanged("NfseCodigoVerificacao");
            }
        }

        public int RetornoEnvioNumeroLote
        {
            // Shows 0 when Nfse or its RetornoEnvioLoteRps is null, since the int property cannot
            // hold null.
            get { return Nfse?.RetornoEnvioLoteRps?.NumeroLote ?? 0; }
            set
            {
                Nfse.RetornoEnvioLoteRps.NumeroLote = value;
                RaisePropertyChanged("RetornoEnvioNumeroLote");
            }
        }
        public DateTime? RetornoEnvioRecebimento
        {
            get { return Nfse?.RetornoEnvioLoteRps?.DataRecebimento; }
            set
            {
                Nfse.RetornoEnvioLoteRps.DataRecebimento = value;
                RaisePropertyChanged("RetornoEnvioRecebimento");
            }
        }
        public string? RetornoEnvioProtocolo
        {
            get { return Nfse?.RetornoEnvioLoteRps?.Protocolo; }
            set
            {
                Nfse.RetornoEnvioLoteRps.Protocolo = value;
                RaisePropertyChanged("RetornoEnvioProtocolo");
            }
        }

        public List<string> ListaSituacaoLote { get; set; }
        public string? RetornoConsultaSituacaoLote
        {
            // Reads the enum member's description text, or null when any link in the chain is
            // null.
            get { return Nfse?.RetornoConsultaLoteRps?.SituacaoLoteRps?.GetDescriptionFromEnum() ?? null; }
            set
            {
                // A blank or whitespace value clears the situation to null; any other value is
                // mapped back to the enum by its description, so picking an entry from
                // ListaSituacaoLote stores the matching member.
                if (String.IsNullOrWhiteSpace(value)) Nfse.RetornoConsultaLoteRps.SituacaoLoteRps = null;
                else Nfse.RetornoConsultaLoteRps.SituacaoLoteRps = value.GetEnumFromDescription<SituacaoLoteRps>();
                RaisePropertyChanged("RetornoConsultaSituacaoLote");
            }
        }
        public string? MensagemRetornoConsulta
        {
            get { return Nfse?.RetornoConsultaLoteRps?.MensagemRetorno; }
            set
            {
                Nfse.RetornoConsultaLoteRps.MensagemRetorno = value;
                RaisePropertyChanged("MensagemRetornoConsulta");
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Callers in this class pass names explicitly; omitting the argument fills in the calling
        /// member's name.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Closes without calling SaveNfse.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Escape closes the same way, without saving.
        /// </summary>
        private void window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
