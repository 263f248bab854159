/*
 * Drives the login screen: password sign-in, automatic sign-in from stored credentials, a reset
 * flow (send code, confirm code, set new password) and choosing a company when the user has
 * several. Each command runs a private method, and the flows end in Authenticate. Authenticate
 * checks the login with the API, loads the user and companies, starts a session or asks for the
 * company chooser, and saves settings. Screens change only through WeakReferenceMessenger
 * messages. The reset steps must run in order, because ConfirmCode stores the token that
 * ConfirmPassword sends, and OkEmpresa relies on _usuario, which only Authenticate sets.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Model;
using Single.ModelView;
using Single.Services;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Windows.Threading;

namespace Single.ViewModel
{
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Read as a guard in SendCode, but nothing shown sets it to true.
        /// </summary>
        bool _sendingCode;
        DispatcherTimer _timerSendCode;
        /// <summary>
        /// Seconds left before SendCode may call the API again; 0 means a new code can be
        /// requested.
        /// </summary>
        int _timeEllapsedSentCode;
        /// <summary>
        /// The user a code was last requested for; a different user resets the countdown.
        /// </summary>
        string _lastUserCodeSent;
        /// <summary>
        /// Set by Authenticate and later passed to StartSession by OkEmpresa.
        /// </summary>
        UsuarioDTO? _usuario;
        string? user;
        public string? User
        {
            get { return user; }
            set { user = value; RaisePropertyChanged("User"); }
        }
        string? password;
        public string? Password
        {
            get { return password; }
            set { password = value; RaisePropertyChanged("Password"); }
        }
        public bool Teste
        {
            get
            {
                return Session.Settings?.Teste ?? false;
            }
        }
        string? searchEmpresa;
        public string? SearchEmpresa
        {
            get { return searchEmpresa; }
            set
            {
                searchEmpresa = value;
                var auxEmpresas = new ObservableCollection<EmpresaLogin>();
                // An empty search matches every name, because Contains with an empty string is
                // true. The filter runs over the full _empresas list, not the current Empresas
                // view, so narrowing and widening the text both work. If _empresas is null, the
                // result is an empty collection.
                var selecionadas = _empresas?.Where(x => x.Nome.Contains(SearchEmpresa ?? string.Empty, StringComparison.OrdinalIgnoreCase)) ?? [];
                foreach (var emp in selecionadas)
                    auxEmpresas.Add(emp);

                Empresas = auxEmpresas;

                RaisePropertyChanged("SearchEmpresa");
            }
        }
        /// <summary>
        /// The full company list sorted by Codigo; Empresas is a replaceable, filtered copy for
        /// binding.
        /// </summary>
        List<EmpresaLogin>? _empresas;
        ObservableCollection<EmpresaLogin>? empresas;
        public ObservableCollection<EmpresaLogin>? Empresas
        {
            get { return empresas; }
            set { empresas = value; RaisePropertyChanged("Empresas"); }
        }
        string? obfuscatedEmail;
        public string? ObfuscatedEmail
        {
            get { return obfuscatedEmail; }
            set { obfuscatedEmail = value; RaisePropertyChanged("ObfuscatedEmail"); }
        }

        string? code;
        public string? Code
        {
            get { return code; }
            set { code = value; RaisePropertyChanged("Code"); }
        }

        string? textSendCode;
        public string? TextReSendCode
        {
            get { return textSendCode; }
            set { textSendCode = value; RaisePropertyChanged("TextReSendCode"); }
        }

        string? _token;

        string? senha;
        public string? Senha
        {
            get { return senha; }
            set { senha = value; RaisePropertyChanged("Senha"); }
        }

        string? confirmarSenha;
        public string? ConfirmarSenha
        {
            get { return confirmarSenha; }
            set { confirmarSenha = value; RaisePropertyChanged("ConfirmarSenha"); }
        }

        string? error;
        public string? Error
        {
            get { return error; }
            set { error = value; RaisePropertyChanged("Error"); }
        }

        /// <summary>
        /// Defaults to true and raises no change notification.
        /// </summary>
        public bool ManterConectado { get; set; }

        public LoginViewModel(ISessionService session) : base(session)
        {
            ManterConectado = true;
            LoginCommand = new RelayCommand(Login);
            SelectEmpresaCommand = new RelayCommand<EmpresaLogin>(SelectEmpresa);
            OkEmpresaCommand = new RelayCommand(OkEmpresa);
            SendCodeCommand = new RelayCommand(SendCode);
            ConfirmCodeCommand = new RelayCommand(ConfirmCode);
            ConfirmPasswordCommand = new RelayCommand(ConfirmPassword);
            // A one-second tick drives the resend countdown started in SendCode.
            _timerSendCode = new DispatcherTimer();
            _timerSendCode.Interval = new TimeSpan(0, 0, 1);
            _timerSendCode.Tick += TimerSendCode_Tick;
        }

        public RelayCommand LoginCommand { get; set; }
        public RelayCommand<EmpresaLogin> SelectEmpresaCommand { get; set; }
        public RelayCommand OkEmpresaCommand { get; set; }
        public RelayCommand SendCodeCommand { get; set; }
        public RelayCommand ConfirmCodeCommand { get; set; }
        public RelayCommand ConfirmPasswordCommand { get; set; }

        /// <summary>
        /// Returns false when no settings file exists, when stay-connected is off, or when any step
        /// throws. It returns true once an automatic sign-in has been attempted, because
        /// Authenticate reports failure through Error and LoginErrorMsg instead of throwing.
        /// </summary>
        public async Task<bool> KeepConnected(Settings settings)
        {
            try
            {
                if (!LocalFileHelper.HasSettings())
                    return false;
                else
                {
                    SessionHelper.SetSettings(settings);

                    // Teste reads Session.Settings, so bindings must refresh after the settings
                    // are set.
                    RaisePropertyChanged("Teste");
                    if (Session.Settings?.ManterConectado ?? false)
                    {
                        // Reads back the text that Authenticate saved through Protect when
                        // ManterConectado was on.
                        var pss = LocalFileHelper.LoadTextFile("credentials.crd").Unprotect();
                        var auth = new AuthenticationDTO
                        {
                            Login = Session.Settings.Usuario,
                            Password = pss
                        };
                        await Authenticate(auth);
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private async void Login()
        {
            Error = string.Empty;
            // Both fields must be non-blank, otherwise nothing is sent.
            if (string.IsNullOrWhiteSpace(User) || string.IsNullOrWhiteSpace(Password))
                return;
            var auth = new AuthenticationDTO
            {
                Login = User,
                Password = Password
            };

            await Authenticate(auth);
        }

        private async void SendCode()
        {
            Error = string.Empty;
            // Switching to another user cancels the running countdown so a code for the new user
            // is requested at once.
            if (User != _lastUserCodeSent)
            {
                _timeEllapsedSentCode = 0;
                _timerSendCode?.Stop();
                TextReSendCode = "Reenviar código";
            }

            _lastUserCodeSent = User;

            if (string.IsNullOrWhiteSpace(User) || _sendingCode)
                return;

            // While the countdown runs, the API is not called again, but ConfirmarCodigoMsg is
            // still sent so the user can enter the code already received.
            if (_timeEllapsedSentCode == 0)
            {
                var response = await ApiHandler.AuthenticationController().SendCode(User);

                if (!response.IsSuccess)
                {
                    Error = response.Error.Description;
                    return;
                }
                else
                {
                    ObfuscatedEmail = response.Value;

                    _sendingCode = false;


                    // Example: 60 shows "Reenviar: 01:00". Each tick then lowers it, so the next
                    // tick shows "00:59" and later "00:01", and the tick that reaches 0 stops the
                    // timer and restores the resend text.
                    _timeEllapsedSentCode = 60;
                    TextReSendCode = $"Reenviar: 01:00";
                    _timerSendCode?.Start();
                }
            }

            WeakReferenceMessenger.Default.Send(new ConfirmarCodigoMsg());
        }

        private void TimerSendCode_Tick(object? sender, EventArgs e)
        {
            // The D2 format pads one-digit seconds, so 5 is shown as "05".
            _timeEllapsedSentCode--;
            if (_timeEllapsedSentCode == 0)
            {
                _timerSendCode?.Stop();
                TextReSendCode = "Reenviar código";
            }
            else
                TextReSendCode = $"Reenviar: 00:{_timeEllapsedSentCode:D2}";
        }

        private async void ConfirmCode()
        {
            Error = string.Empty;
            if (string.IsNullOrWhiteSpace(Code))
                return;

            // On success, the returned value is a token kept for ConfirmPassword.
            var response = await ApiHandler.AuthenticationController().ConfirmCode(User, Code);

            if (!response.IsSuccess)
            {
                Error = response.Error.Description;
                return;
            }
            else
            {
                _token = response.Value;
                WeakReferenceMessenger.Default.Send(new RedefinirSenhaMsg());
            }
        }

        private async void ConfirmPassword()
        {
            Error = string.Empty;

            // Blank fields end the method silently; only a mismatch sets an error.
            if (string.IsNullOrWhiteSpace(Senha) || string.IsNullOrWhiteSpace(ConfirmarSenha))
                return;

            if (Senha != ConfirmarSenha)
            {
                Error = "Senhas diferentes";
                return;
            }

            // _token comes from a previous successful ConfirmCode; User must still hold the same
            // login.
            var response = await ApiHandler.AuthenticationController().UpdatePassword(new NewPasswordInfo
            {
                NewPassword = Senha,
                Token = _token,
                User = User
            });

            if (!response.IsSuccess)
            {
                Error = response.Error.Description;
                return;
            }

            // After the change, the user is signed in with the new password through the normal
            // Authenticate path.
            WeakReferenceMessenger.Default.Send(new ShowLoginMsg());
            await Authenticate(new AuthenticationDTO { Login = User, Password = Senha });
        }

        /// <summary>
        /// All failures are caught here, shown in Error and announced with LoginErrorMsg, so
        /// callers never see an exception.
        /// </summary>
        private async Task Authenticate(AuthenticationDTO authenticationDTO)
        {
            try
            {
                var authResponse = await ApiHandler.AuthenticationController().Authenticate(authenticationDTO);

                // Prefers the error's Details.detail text and otherwise uses the error's ToString.
                if (!authResponse.IsSuccess)
                    throw new Exception(authResponse.Error.Details != null ? authResponse.Error.Details.detail : authResponse.Error.ToString());

                var user = await ApiHandler.AuthenticationController().GetUsuario(authenticationDTO.Login ?? string.Empty);
                if (!user.IsSuccess)
                    throw new Exception(user.Error.Details != null ? user.Error.Details.detail : user.Error.ToString());

                _usuario = user.Value;

                var empresas = _usuario.Empresas ?? [];
                SessionHelper.SetEmpresas(empresas);

                EmpresaDTO? empresaUsual = null;
                // Choice of company: the last used company, if it is still in the list, opens the
                // main window directly. With more than one company the chooser opens, with exactly
                // one that company is used, and with none an exception is thrown and shown by the
                // catch.
                if (Session.Settings != null &&
                    Session.Settings.UltimaEmpresa.HasValue)
                    empresaUsual = empresas.FirstOrDefault(x => x.Id == Session.Settings.UltimaEmpresa);
                if (empresaUsual != null)
                {
                    await SessionHelper.StartSession(empresaUsual, _usuario);
                    WeakReferenceMessenger.Default.Send(new OpenMainWindowMsg());
                }
                else if (empresas.Count > 1)
                    WeakReferenceMessenger.Default.Send(new OpenEmpresasLoginMsg());
                else if (empresas.Count == 1)
                {
                    await SessionHelper.StartSession(empresas[0], _usuario);
                    WeakReferenceMessenger.Default.Send(new OpenMainWindowMsg());
                }
                else
                    throw new Exception();

                // Runs even after the main window was opened, so the chooser list and its search
                // always reflect the latest login.
                _empresas = [];
                var selEmpresas = empresas.OrderBy(x => x.Codigo);
                foreach (var emp in selEmpresas)
                    _empresas.Add(new EmpresaLogin
                    {
                        DocIdentificacao = emp.DocIdentificacao,
                        IdEmpresa = emp.Id,
                        Nome = emp.Fantasia,
                        Empresa = emp,
                    });

                ObservableCollection<EmpresaLogin> aux = [];
                foreach (var emp in _empresas)
                    aux.Add(emp);

                Empresas = aux;

                // Keeps the login name and stay-connected choice for the next start, which
                // KeepConnected reads.
                if (Session.Settings == null)
                    SessionHelper.SetSettings(new Settings
                    {
                        Usuario = authenticationDTO.Login,
                        ManterConectado = ManterConectado
                    });
                else
                {
                    Session.Settings.ManterConectado = ManterConectado;
                    Session.Settings.Usuario = authenticationDTO.Login;
                }
                SaveSettings();

                // When ManterConectado is false, an older saved credentials file is left as it is.
                if (ManterConectado)
                {
                    var pss = authenticationDTO?.Password?.Protect() ?? string.Empty;
                    LocalFileHelper.SaveTextFile(pss, "credentials.crd");
                }

                // Clears the inputs only on success; on failure they stay filled for another try.
                User = string.Empty;
                Password = string.Empty;
            }
            catch (Exception ex)
            {
                // Connection-refused messages are replaced by the shorter "Sem conexão"; other
                // messages are shown as they are.
                if (!ex.Message.StartsWith("No connection could be made"))
                    Error = ex.Message;
                else
                    Error = "Sem conexão";
                WeakReferenceMessenger.Default.Send(new LoginErrorMsg());
            }
        }

        private void SaveSettings()
        {
            // Nothing is written when no settings exist.
            if (Session.Settings != null)
                LocalFileHelper.SaveSettings(Session.Settings);
        }

        private void SelectEmpresa(EmpresaLogin? empresa)
        {
            if (empresa == null)
                return;

            // Clears every flag first, so at most one company stays selected.
            _empresas?.ForEach(x => x.IsSelected = false);
            empresa.IsSelected = true;
        }

        private async void OkEmpresa()
        {
            // Without a selected company the command does nothing.
            if (_empresas?.Where(x => x.IsSelected).Count() == 0)
                return;

            // Takes the first selected entry; SelectEmpresa keeps only one flagged.
            var empSel = _empresas?.Where(x => x.IsSelected).Select(x => x.Empresa).FirstOrDefault();

            SessionHelper.SetEmpresa(empSel);
            // _usuario must have been set by an earlier successful Authenticate.
            await SessionHelper.StartSession(empSel, _usuario);

            WeakReferenceMessenger.Default.Send(new OpenMainWindowMsg());
        }
    }
}
