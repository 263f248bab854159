/*
 * Shows a notice window, sized to the primary screen, whose image and buttons depend on the notice
 * kind. For Inadimplencia, normal dismissal is blocked: the close button is hidden, Enter is
 * ignored, and Close_Click ends the process. Its own button re-fetches the session's company from
 * the API and closes the window once that company is no longer Inadimplente. ImageSource is bound
 * through the window being its own DataContext.
 */
using ApiClient;
using Dominio;
using Single.Helper;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Single.Controls
{
    public partial class Comunicado : Window, INotifyPropertyChanged
    {
        public enum TipoComunicado
        {
            Inadimplencia
        };
        

        /// <summary>
        /// Closing is allowed for every kind except Inadimplencia; this gates the close button and
        /// the Enter shortcut.
        /// </summary>
        private bool _canClose => _tipoComunicado != TipoComunicado.Inadimplencia;

        private TipoComunicado _tipoComunicado;
        /// <summary>
        /// Returns the image address for a kind, or null for any unmapped value.
        /// </summary>
        private string GetImageSource(TipoComunicado tipoComunicado)
        {
            switch (tipoComunicado)
            {
                case TipoComunicado.Inadimplencia:
                    return "https://comunicados.example/resources/comunicados/cobranca.png";
                default:
                    return null;
            }
        }
        public Comunicado(TipoComunicado tipoComunicado)
        {
            InitializeComponent();

            var height = SystemParameters.PrimaryScreenHeight;
            var width = SystemParameters.PrimaryScreenWidth;
            // Example: a 1920x1080 screen gives a window about 713 high and 595 wide.
            this.Height = height * 0.66;
            this.Width = width * 0.31;
            this.DataContext = this;
            this.ImageSource = this.GetImageSource(tipoComunicado);
            // This must come before reading _canClose below, or the field would still hold its
            // default value, which is Inadimplencia.
            _tipoComunicado = tipoComunicado;
            btnClose.Visibility = _canClose ? Visibility.Visible : Visibility.Collapsed;
            btnInadimplencia.Visibility = tipoComunicado switch
            {
                TipoComunicado.Inadimplencia => Visibility.Visible,
                _ => Visibility.Collapsed,
            };
        }

        private string imageSource;

        public string ImageSource
        {
            get
            {
                return imageSource;
            }
            set
            {
                this.imageSource = value;
                this.RaisePropertyChanged();
            }
        }
        private async void Inadimplencia_Click(object sender, RoutedEventArgs e)
        {
            var session = SessionHelper.GetSession();
            var empresaId = session?.Empresa?.Id;
            // With no company in the session, the click does nothing.
            if (empresaId is null)
            {
                return;
            }
            btnInadimplencia.Visibility = Visibility.Collapsed;
            progressTestingConnection.Visibility = Visibility.Visible;
                
            var resultEmpresa = await ApiHandler.EmpresasController().Get(empresaId.Value);
            // Adds 800 ms after the response before the button comes back.
            await Task.Delay(800);
            btnInadimplencia.Visibility = Visibility.Visible;
            progressTestingConnection.Visibility = Visibility.Collapsed;
            // On a failed request the window stays open with the button restored.
            if (!resultEmpresa.IsSuccess)
            {
                return;
            }
            if (!resultEmpresa.Value.Inadimplente)
            {
                await SessionHelper.SetEmpresa(resultEmpresa.Value);
                this.Close();
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_canClose && e.Key == Key.Enter)
            {
                this.Close();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (_tipoComunicado == TipoComunicado.Inadimplencia)
            {
                // For Inadimplencia this exits the whole application with code 0 rather than just
                // closing the window.
                Environment.Exit(0);
            }
            this.Close();
        }

        #region INotifyPropertyChanged Implementation

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so ImageSource raises its own
        /// name.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
