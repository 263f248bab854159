/*
 * Window that manages a company's digital certificate. It loads the company from the API and that
 * company's saved certificate entry from session settings. It then lets the user pick a
 * certificate from the local store, install a PFX file with a password, upload staged PFX bytes to
 * the server, or download and install the server copy. Picking or installing a certificate calls
 * Save, which writes the serial, description and expiry into Session.Settings keyed by company id
 * and persists them to a local file. The window is its own DataContext, so commands and the
 * change-notifying properties bind directly.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Attributes;
using Dominio.Enumerations;
using Single.Services;
using Single.Helper;
using Microsoft.Extensions.DependencyInjection;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Single.View.Configuracoes
{
    [Module(Modules.Configuracoes, SubModules.CertificadosDigitais)]
    public partial class Certificado : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only after a PFX export succeeds, and together with LocalCertificate it gates
        /// UploadCertificate.
        /// </summary>
        private bool _canUploadCertificate;
        private readonly ISessionService Session;
        private EmpresaDTO? _empresa;
        private string serialCertificado;
        private string descricao;
        private DateTime? certificateExpirationDate;
        /// <summary>
        /// localCertificate holds PFX bytes staged for upload, and certificate holds the copy
        /// exchanged with the API.
        /// </summary>
        private CertificateDTO localCertificate;
        private CertificateDTO certificate;

        /// <summary>
        /// The window is sized from the primary screen: for example, 1080 by 1920 pixels gives 162
        /// high by 480 wide. The four commands are wired before Initialize starts loading.
        /// </summary>
        public Certificado(ISessionService session)
        {
            InitializeComponent();
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            Height = screenHeight * 0.15;
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            Width = screenWidth * 0.25;
            DataContext = this;
            Session = session;
            InstallFromFileCommand = new RelayCommand(InstallFromFile);
            SelectCertificateCommand = new RelayCommand(SelectCertificate);
            UploadCertificateCommand = new RelayCommand(UploadCertificate);
            InstallFromCloudCommand = new RelayCommand(InstallFromCloud);
            // Initialize is async void, so the constructor returns before the company is loaded.
            // Until then _empresa is null, HasCertificate reads false and Save does nothing.
            Initialize();
        }

        private async void Initialize()
        {
            // Without a session company nothing is loaded and every field stays empty.
            if (Session.Empresa != null)
            {
                var empresaResult = await ApiHandler.EmpresasController().Get(Session.Empresa.Id);
                if (!empresaResult.IsSuccess)
                {
                    DialogHelper.MessageBox("Não foi possível carregar a empresa");
                    return;
                }

                _empresa = empresaResult.Value;
                // Finds this company's saved entry by IdEmpresa. A blank description falls back to
                // the serial number.
                var cert = Session.Settings?.Certificate?.Where(x => x.IdEmpresa == _empresa?.Id).FirstOrDefault();
                if (cert != null)
                {
                    SerialCertificado = cert.Certificado;
                    Descricao = string.IsNullOrWhiteSpace(cert.Descricao) ? cert.Certificado : cert.Descricao;
                    CertificateExpirationDate = cert.CertificateExpiration;
                }

                // HasCertificate is computed from _empresa, so bindings must be notified again
                // once the company arrives.
                RaisePropertyChanged(nameof(HasCertificate));
            }
        }

        /// <summary>
        /// Adds or updates this company's entry in Session.Settings.Certificate and saves the
        /// settings to a local file. It does nothing until _empresa has loaded.
        /// </summary>
        private void Save()
        {
            if (_empresa == null)
                return;

            // Creates the settings object and the certificate list on first use, so the Add calls
            // below have a list to add to.
            if (Session.Settings == null)
                Session.SetSettings(new());

            Session.Settings.Certificate ??= [];

            var cert = Session.Settings?.Certificate?.Where(x => x.IdEmpresa == _empresa?.Id).FirstOrDefault();
            if (cert is null)
            {
                cert = new Model.Certificate
                {
                    Certificado = SerialCertificado,
                    Descricao = Descricao,
                    CertificateExpiration = CertificateExpirationDate,
                    IdEmpresa = _empresa.Id,
                };
                Session.Settings.Certificate.Add(cert);
            }
            else
            {
                // An existing entry is removed and re-added with the current values only when
                // SerialCertificado is not blank. Saving with an empty serial therefore deletes
                // the company's entry.
                Session.Settings.Certificate?.Remove(cert);

                if (!string.IsNullOrWhiteSpace(SerialCertificado))
                {
                    cert.Certificado = SerialCertificado;
                    cert.Descricao = Descricao;
                    cert.CertificateExpiration = CertificateExpirationDate;
                    cert.IdEmpresa = _empresa.Id;
                    Session.Settings.Certificate?.Add(cert);
                }
            }

            LocalFileHelper.SaveSettings(Session.Settings);
        }

        public RelayCommand InstallFromFileCommand { get; set; }

        public RelayCommand SelectCertificateCommand { get; set; }

        public RelayCommand UploadCertificateCommand { get; set; }

        public RelayCommand InstallFromCloudCommand { get; set; }

        /// <summary>
        /// Each certificate returned by CertificateHelper overwrites the fields in turn and may be
        /// saved, so the fields end up holding the last certificate processed.
        /// </summary>
        private void SelectCertificate()
        {
            var certHelper = new CertificateHelper();
            var certs = certHelper.GetCertificados();
            foreach (var cert in certs)
            {
                try
                {
                    SerialCertificado = cert.SerialNumber;
                    Descricao = cert.FriendlyName;
                    // GetExpirationDateString returns a local time formatted for the current
                    // culture, which Convert parses back with that same culture.
                    CertificateExpirationDate = Convert.ToDateTime(cert.GetExpirationDateString());
                    try
                    {
                        // Clearing the flag on the loaded company also makes InstallFromCloud
                        // return early.
                        HasCertificate = false;
                        LocalCertificate ??= new CertificateDTO();
                        // If the private key cannot be exported, the catch leaves
                        // _canUploadCertificate false and skips Save for this certificate.
                        LocalCertificate.Cert = cert.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Pfx);
                        _canUploadCertificate = true;
                        Save();
                    }
                    catch (Exception)
                    {
                        _canUploadCertificate = false;
                    }

                    // Reset releases the certificate's resources once its data has been copied
                    // out.
                    cert.Reset();
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    // Reached when reading the serial, name or expiry, or Reset, throws a
                    // CryptographicException. The loop then continues with the next certificate.
                    DialogHelper.MessageBox("Não foi possível escrever as informações desse certificado.");
                }
            }
        }

        private async void InstallFromCloud()
        {
            // Downloads only when the loaded company is flagged as having a certificate.
            if (!HasCertificate)
                return;

            var result = await ApiHandler.EmpresasController().GetCertificate();
            if (!result.IsSuccess)
            {
                DialogHelper.MessageBox("Erro ao recuperar certificado");
                return;
            }

            Certificate = result.Value;
            // Uses an empty password and setLocal false, so the downloaded copy is installed but
            // not staged for upload again.
            InstallCertificate(Certificate.Cert, string.Empty, false);
        }

        /// <summary>
        /// Writes the bytes to a temporary .pfx named after the company's Fantasia under PATHROOT,
        /// then loads it with the password. The certificate is added to the current user's personal
        /// store, and its serial, name and expiry are copied into the fields and saved. With
        /// setLocal it also stages an exportable PFX for upload.
        /// </summary>
        private void InstallCertificate(byte[] bytes, string password, bool setLocal = true)
        {
            // Null or empty bytes stop here with a message, before any file is written.
            if (bytes == null || bytes.Length == 0)
            {
                DialogHelper.MessageBox("Certificado Inválido");
                return;
            }

            try
            {
                var file = LocalFileHelper.PATHROOT + "/Cert-" + _empresa?.Fantasia + ".pfx";
                File.WriteAllBytes(file, bytes);
                // PersistKeySet keeps the private key after the object is released, and Exportable
                // lets the later Export to PFX work.
                var certificate = System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadPkcs12FromFile(file, password, System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.PersistKeySet | System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.Exportable, null);
                var store = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
                store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadWrite);
                store.Add(certificate);

                SerialCertificado = certificate.SerialNumber;
                Descricao = certificate.FriendlyName;
                // Descricao falls back to the serial when the certificate has no friendly name.
                if (string.IsNullOrWhiteSpace(Descricao))
                    Descricao = SerialCertificado;
                CertificateExpirationDate = Convert.ToDateTime(certificate.GetExpirationDateString());
                // Settings are saved before staging, so a failed export still leaves the installed
                // certificate recorded.
                Save();
                if (setLocal)
                {
                    try
                    {
                        LocalCertificate ??= new CertificateDTO();
                        LocalCertificate.Cert = certificate.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Pfx);
                        _canUploadCertificate = true;
                    }
                    catch (Exception)
                    {
                        _canUploadCertificate = false;
                    }
                }

                // The store is closed and the temporary file deleted only when every step above
                // succeeded. Any exception jumps straight to the message box.
                store.Close();
                File.Delete(file);
            }
            catch (Exception ex)
            {
                DialogHelper.MessageBox(ex.Message);
            }
        }

        private void InstallFromFile()
        {
            // A blank path ends the command without changes.
            var path = DialogHelper.File(DialogHelper.FilterFile.Pfx, "");
            if (string.IsNullOrWhiteSpace(path))
                return;

            // Files over 102400 bytes (100 KiB) are rejected before the password is requested.
            if (new FileInfo(path).Length > 1024 * 100)
            {
                DialogHelper.MessageBox("Arquivo Inválido!");
                return;
            }

            var password = DialogHelper.Password();
            var bytes = File.ReadAllBytes(path);
            InstallCertificate(bytes, password);
        }

        private async void UploadCertificate()
        {
            // Upload needs PFX bytes staged by SelectCertificate or InstallFromFile and a
            // successful export.
            if (LocalCertificate == null || !_canUploadCertificate)
            {
                DialogHelper.MessageBox("Não é possível compartilhar este certificado");
                return;
            }

            Certificate ??= new CertificateDTO();
            Certificate.Cert = LocalCertificate.Cert;
            // The staged bytes are cleared before the request, so they are sent at most once.
            // After a failed request they must be staged again.
            LocalCertificate = null;
            var result = await ApiHandler.EmpresasController().SaveCertificate(Certificate);

            if (!result.IsSuccess)
            {
                DialogHelper.MessageBox("Erro ao salvar certificado");
                return;
            }

            // The DTO returned by the server replaces the one that was sent.
            Certificate = result.Value;
        }

        #region Properties

        public string SerialCertificado
        {
            get => serialCertificado;
            set
            {
                serialCertificado = value;
                RaisePropertyChanged(nameof(SerialCertificado));
            }
        }

        public string Descricao
        {
            get => descricao;
            set
            {
                descricao = value;
                RaisePropertyChanged(nameof(Descricao));
            }
        }

        public DateTime? CertificateExpirationDate
        {
            get => certificateExpirationDate;
            set
            {
                certificateExpirationDate = value;
                RaisePropertyChanged(nameof(CertificateExpirationDate));
            }
        }

        /// <summary>
        /// Reads and writes through to the loaded company DTO. The getter returns false while
        /// _empresa is null.
        /// </summary>
        public bool HasCertificate
        {
            get 
            {
                return _empresa?.HasCertificate ?? false; 
            }
            set
            {
                _empresa!.HasCertificate = value;
                RaisePropertyChanged(nameof(HasCertificate));
            }
        }

        public CertificateDTO LocalCertificate
        {
            get => localCertificate;
            set
            {
                localCertificate = value;
                RaisePropertyChanged(nameof(LocalCertificate));
            }
        }

        public CertificateDTO Certificate
        {
            get => certificate;
            set
            {
                certificate = value;
                RaisePropertyChanged(nameof(Certificate));
            }
        }

        #endregion

        /// <summary>
        /// PreviewKeyDown tunnels from the window down, so Escape closes the window before a
        /// focused control can handle the key.
        /// </summary>
        private void window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the name when called from a property without arguments. The
        /// setters here pass nameof explicitly.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
