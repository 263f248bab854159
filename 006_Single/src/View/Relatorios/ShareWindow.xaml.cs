/*
 * Sends generated reports as email attachments, either to typed recipients or, in batch mode, to a
 * list of entity ids, through the API client. The constructors fill Files, the report type and the
 * entity, and then Initialize wires the commands, sizes the window and starts the asynchronous
 * Load. Load fetches active email templates for entity reports and active email configurations,
 * then renders the HTML preview. The Email and WhatsApp setters rearrange the layout grid, and the
 * TipoDestinatario setter pushes the recipient type into both recipient controls. Send picks its
 * recipient control by a condition that mirrors the one SetSize uses to show destinatarioGrid.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Interface;
using Helper.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Single.Extensions;
using Single.Helper;
using Single.Services;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Single.View.Relatorios
{
    /// <summary>
    /// Interaction logic for ShareWindow.xaml
    /// </summary>
    public partial class ShareWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Primary screen size, captured in Initialize; every window size below is a fraction of
        /// these.
        /// </summary>
        double _maxHeight;
        double _maxWidth;
        /// <summary>
        /// Set only by the list constructor, so it stays null for a window built from a single
        /// report.
        /// </summary>
        readonly List<Guid> _batchEntities;
        /// <summary>
        /// Template last reported as checked, sent as TemplateEmail; null until a check arrives.
        /// </summary>
        TemplateEmailDTO _templateChecked;
        ISessionService Session;

        Dominio.Enumerations.EntidadeRelatorio? _entidade;
        /// <summary>
        /// Source of the recipients and of the template rendering; it can be null when no file
        /// matches the requested entity kind.
        /// </summary>
        IEntity _entity;

        bool isDesign;
        bool addingDestinatario;
        bool batchSend;
        bool whatsApp;
        bool email;
        TipoRelatorio? tipoRelatorio;
        string textSubject;
        string subject;
        string message;
        Dominio.Enumerations.TipoDestinatario tipoDestinatario;
        ObservableCollection<TemplateEmailDTO> templatesEmail;
        ObservableCollection<ConfiguracaoEmailDTO> configuracoesEmail;
        ConfiguracaoEmailDTO configuracaoEmail;
        ObservableCollection<RelatorioInfo> files;

        /// <summary>
        /// Single-report mode takes its type, entity kind and entity from the report, and BatchSend
        /// stays false.
        /// </summary>
        public ShareWindow(RelatorioInfo relatorio)
        {
            Files = [relatorio];
            TipoRelatorio = relatorio.Tipo;
            _entidade = relatorio.Entidade;
            _entity = relatorio.Entity;
            Initialize();
        }

        /// <summary>
        /// The first file whose Entidade matches supplies the entity, and the report type is forced
        /// to Entidade.
        /// </summary>
        public ShareWindow(List<RelatorioInfo> files, Dominio.Enumerations.EntidadeRelatorio? entidadeRelatorio, bool batch = false, List<Guid> batchEntities = null)
        {
            var relatorio = files.FirstOrDefault(x => x.Entidade == entidadeRelatorio);
            _entity = relatorio?.Entity;
            if (relatorio != null && relatorio.EmptyReport)
            {
                // Removes the empty report from the caller's own list, before that list is copied.
                files.Remove(relatorio);
            }

            // The copy is an ObservableCollection, so RemoveFile updates the bound file list.
            var newFiles = new ObservableCollection<RelatorioInfo>();
            foreach (var file in files)
            {
                newFiles.Add(file);
            }
            Files = newFiles;
            _entidade = entidadeRelatorio;
            TipoRelatorio = Dominio.Enumerations.TipoRelatorio.Entidade;
            BatchSend = batch;
            // A null list becomes empty, so batch mode without ids reports "Nenhum registro
            // adicionado" in Send.
            _batchEntities = batchEntities ?? new List<Guid>();
            Initialize();
        }

        /// <summary>
        /// InitializeComponent must run first, because the Email setter reaches named controls such
        /// as gbSubject and addDestinatario through SetEmail.
        /// </summary>
        void Initialize()
        {
            InitializeComponent();
            DataContext = this;
            // GetService returns null when the service isn't registered, so later uses of Session
            // are null-conditional.
            Session = App.Current.Services?.GetService<ISessionService>();
            _maxHeight = SystemParameters.PrimaryScreenHeight;
            _maxWidth = SystemParameters.PrimaryScreenWidth;
            Height = _maxHeight * 0.7;
            Width = _maxWidth * 0.8;

            SwitchCommand = new RelayCommand(Switch);
            SendCommand = new RelayCommand(Send);
            RemoveFileCommand = new RelayCommand<RelatorioInfo>(RemoveFile);

            // Setting Email to true sets WhatsApp to false and applies the email layout, which
            // sets TipoDestinatario and loads the recipients.
            Email = true;
            IsDesign = true;
            // Load is async void, so the constructor returns before the templates arrive.
            Load();
        }

        void SetEmail()
        {
            gbSubject.Visibility = Visibility.Visible;
            Grid.SetRow(gbMessage, 2);
            Grid.SetRow(gbDestinatarios, 4);
            TipoDestinatario = Dominio.Enumerations.TipoDestinatario.Email;
            SetSize();
            TextSubject = "Assunto";
        }

        /// <summary>
        /// Método responsável em deixar o SHARE apenas com o Whatsapp para envio
        /// </summary>
        void SetWhatsApp()
        {
            // Hides the subject, moves the message to the top row and lets the recipients span
            // three rows.
            gbSubject.Visibility = Visibility.Collapsed;
            Grid.SetRow(gbMessage, 0);
            Grid.SetRow(gbDestinatarios, 2);
            Grid.SetRowSpan(gbDestinatarios, 3);
            TipoDestinatario = Dominio.Enumerations.TipoDestinatario.WhatsApp;
            SetSize();
            TextSubject = "Mensagem";
        }

        /// <summary>
        /// On a 1920-pixel-wide screen, the narrow layout is 0.19 * 1920 = 364.8 pixels, and the
        /// wide one is 1536. On a 1366-pixel screen, 259.5 is raised to the 360 floor.
        /// </summary>
        void SetSize()
        {
            Height = _maxHeight * 0.7;
            content.Height = Height;

            // A null TipoRelatorio doesn't equal the enum's zero default, so null alone doesn't
            // choose the narrow layout.
            if (TipoRelatorio == default(Dominio.Enumerations.TipoRelatorio) || TemplatesEmail == null || TemplatesEmail.Count == 0 || TipoDestinatario == Dominio.Enumerations.TipoDestinatario.WhatsApp)
            {
                destinatarioGrid.Visibility = Visibility.Visible;
                var width = _maxWidth * 0.19;
                Width = width < 360 ? 360 : width;
            }
            else
            {
                destinatarioGrid.Visibility = Visibility.Collapsed;
                Width = _maxWidth * 0.8;
            }

            content.Width = Width;
            CenterWindowOnScreen();
        }

        /// <summary>
        /// With no entity, both controls keep their current lists. Each control gets its own copy,
        /// so an edit in one does not appear in the other.
        /// </summary>
        void LoadDestinatarios()
        {
            if (_entity != null)
            {
                addDestinatario.Destinatarios = new ObservableCollection<string>(_entity.GetDestinatarios(TipoDestinatario));
                addDestinatario2.Destinatarios = new ObservableCollection<string>(addDestinatario.Destinatarios);
            }
        }

        /// <summary>
        /// SetSize first ran while TemplatesEmail was still null, so this method calls it again
        /// once the template count is known.
        /// </summary>
        async void Load()
        {
            if (TipoRelatorio == Dominio.Enumerations.TipoRelatorio.Entidade)
            {
                var entidades = _entidade.GetEntidades();
                var templatesResult = await ApiHandler.TemplateEmailController().Search<SearchTemplateEmailInfo>(new SearchTemplateEmailInfo()
                {
                    Status = SearchEntityStatus.Ativo,
                    Entidades = entidades
                });
                if (templatesResult.IsSuccess)
                {
                    var templates = new ObservableCollection<TemplateEmailDTO>();
                    foreach (var template in templatesResult.Value.Items ?? [])
                    {
                        templates.Add(template);
                    }
                    TemplatesEmail = templates;
                }

                // If the search failed, TemplatesEmail is still null and the loop runs over an
                // empty list.
                foreach (var template in TemplatesEmail ?? [])
                {
                    template.Checked += Template_Checked;
                }

                if (TemplatesEmail != null && TemplatesEmail.Count > 0)
                {
                    // The handlers are attached first, so any Checked notification raised by this
                    // assignment reaches Template_Checked.
                    TemplatesEmail[0].IsChecked = true;
                }
                TipoDestinatario = Dominio.Enumerations.TipoDestinatario.Email;
                SetSize();
            }
            else
            {
                // Non-entity reports take the first file's report name as the subject; with no
                // files the subject is null.
                Subject = Files?.FirstOrDefault()?.Relatorio;
            }

            // Runs for every report type. If no configuration loads, Send later returns without
            // doing anything.
            var configuracoesResult = await ApiHandler.ConfiguracaoEmailController().Search<SearchInfo>(new SearchInfo()
            {
                Status = SearchEntityStatus.Ativo
            });
            if (configuracoesResult.IsSuccess)
            {
                var configuracoes = new ObservableCollection<ConfiguracaoEmailDTO>();
                foreach (var configuracao in configuracoesResult.Value.Items ?? [])
                {
                    configuracoes.Add(configuracao);
                }
                ConfiguracoesEmail = configuracoes;
            }

            if (ConfiguracoesEmail != null && ConfiguracoesEmail.Count > 0)
            {
                ConfiguracaoEmail = ConfiguracoesEmail[0];
            }

            LoadDesign();
        }

        /// <summary>
        /// Unchecks are ignored. On a check, the method keeps the template, copies its subject and
        /// puts the first element of the ToHtml result into the editor text. ToHtml renders from
        /// the current Message, the entity, the session's Empresa and its ConfiguracaoPix.
        /// </summary>
        void Template_Checked(EntityDTO entityDTO, bool value)
        {
            if (value)
            {
                if (entityDTO is TemplateEmailDTO templateEmail)
                {
                    _templateChecked = templateEmail;
                    Subject = templateEmail.Subject;
                    avalonTxt.Text = templateEmail.ToHtml(Message, templateEmail.Entidade, _entity, empresa: Session?.Empresa, Session?.ConfiguracaoPix).Item1;
                }
            }
        }

        public RelayCommand SwitchCommand { get; set; }

        public RelayCommand SendCommand { get; set; }

        public RelayCommand<RelatorioInfo> RemoveFileCommand { get; set; }

        /// <summary>
        /// The preview is reloaded only on entering design mode, so text edited in the editor
        /// appears when the user switches back.
        /// </summary>
        void Switch()
        {
            IsDesign = !IsDesign;
            if (IsDesign)
            {
                LoadDesign();
            }
        }

        async void LoadDesign()
        {
            // WebView2 must finish core initialization before NavigateToString can be used.
            await webView.EnsureCoreWebView2Async();
            var content = avalonTxt.Text;
            // Blank editor text leaves the page that is already shown.
            if (!string.IsNullOrWhiteSpace(content))
            {
                webView.NavigateToString(content);
            }
        }

        async void Send()
        {
            List<string> destinatarios = [];
            // The narrow layout edits addDestinatario, and the template layout edits
            // addDestinatario2.
            if (TipoRelatorio == default(Dominio.Enumerations.TipoRelatorio) || TipoDestinatario == Dominio.Enumerations.TipoDestinatario.WhatsApp || (TipoDestinatario == Dominio.Enumerations.TipoDestinatario.Email && (TemplatesEmail == null || TemplatesEmail?.Count == 0)))
            {
                destinatarios = addDestinatario.Destinatarios?.ToList() ?? new List<string>();
            }
            else
            {
                destinatarios = addDestinatario2.Destinatarios?.ToList() ?? new List<string>();
            }

            // The window stays open without a message when there is no configuration, or when a
            // non-batch send has no recipients. Batch mode ignores the recipient lists.
            if (ConfiguracaoEmail == null || (!BatchSend && (destinatarios == null || destinatarios.Count == 0)))
            {
                return;
            }

            if (BatchSend)
            {
                if (_batchEntities == null || _batchEntities.Count == 0)
                {
                    DialogHelper.MessageBox("Nenhum registro adicionado");
                    // Setting DialogResult closes a window that was opened with ShowDialog.
                    DialogResult = false;
                    return;
                }

                // Sends a single request carrying the shared message and the entity ids, with no
                // To list. The request is awaited before Close runs.
                var batchResult = await ApiHandler.EmailController().Batch(new BatchEmailInfo()
                {
                    EmailMessage = new EmailMessageDTO()
                    {
                        Usuario = Session?.Usuario,
                        EntitadeRelatorio = _entidade,
                        ConfiguracaoEmail = ConfiguracaoEmail,
                        TemplateEmail = _templateChecked,
                        Subject = Subject,
                        Message = Message,
                        AttachmentInfo = files?.ToJson()
                    },
                    EntitiesId = _batchEntities
                });
                if (!batchResult.IsSuccess)
                {
                    DialogHelper.MessageBox("Não foi possível enviar o e-mail");
                }
            }
            else
            {
                // Fire-and-forget on the thread pool, so the window closes without waiting. A
                // failed result and a thrown exception each show the error through the dispatcher,
                // because this code is off the UI thread.
                _ = Task.Run(async () =>
                {
                    foreach (var file in files ?? [])
                    {
                        // Preview is cleared on every file before the files are serialized into
                        // AttachmentInfo.
                        file.Preview = false;
                    }
                    var result = await ApiHandler.EmailController().Save(new EmailMessageDTO()
                    {
                        IdEntity = _entity?.Id,
                        EntitadeRelatorio = _entidade,
                        Usuario = Session?.Usuario,
                        ConfiguracaoEmail = ConfiguracaoEmail,
                        TemplateEmail = _templateChecked,
                        Subject = Subject,
                        Message = Message,
                        To = string.Join(";", destinatarios),
                        AttachmentInfo = files?.ToJson()
                    });
                    if (!result.IsSuccess)
                    {
                        App.Current.Dispatcher.Invoke(() => DialogHelper.MessageBox("Não foi possível enviar o e-mail"));
                    }
                }).ContinueWith(t => App.Current.Dispatcher.Invoke(() => DialogHelper.MessageBox("Não foi possível enviar o e-mail")), TaskContinuationOptions.OnlyOnFaulted);
            }

            // Not reached after any early return.
            Close();
        }

        void RemoveFile(RelatorioInfo relatorio)
        {
            if (relatorio == null)
            {
                return;
            }

            Files?.Remove(relatorio);
        }

        public bool IsDesign { get { return isDesign; } set { isDesign = value; RaisePropertyChanged(); } }

        public bool AddingDestinatario { get { return addingDestinatario; } set { addingDestinatario = value; RaisePropertyChanged(); } }

        public bool BatchSend { get { return batchSend; } set { batchSend = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Only a true value clears the other flag and applies its layout, so setting Email and
        /// WhatsApp to each other's opposite doesn't recurse.
        /// </summary>
        public bool WhatsApp { get { return whatsApp; } set { whatsApp = value; if (value) { Email = false; SetWhatsApp(); } RaisePropertyChanged(); } }

        public bool Email { get { return email; } set { email = value; if (value) { WhatsApp = false; SetEmail(); } RaisePropertyChanged(); } }

        public TipoRelatorio? TipoRelatorio { get { return tipoRelatorio; } set { tipoRelatorio = value; RaisePropertyChanged(); } }

        public string TextSubject { get { return textSubject; } set { textSubject = value; RaisePropertyChanged(); } }

        public string Subject { get { return subject; } set { subject = value; RaisePropertyChanged(); } }

        public string Message { get { return message; } set { message = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Needs the named controls, so it can only be set after InitializeComponent. The reload
        /// reads the new value through this property.
        /// </summary>
        public Dominio.Enumerations.TipoDestinatario TipoDestinatario
        {
            get { return tipoDestinatario; }
            set
            {
                tipoDestinatario = value;
                addDestinatario.TipoDestinatario = value;
                addDestinatario2.TipoDestinatario = value;
                LoadDestinatarios();
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<TemplateEmailDTO> TemplatesEmail { get { return templatesEmail; } set { templatesEmail = value; RaisePropertyChanged(); } }

        public ObservableCollection<ConfiguracaoEmailDTO> ConfiguracoesEmail { get { return configuracoesEmail; } set { configuracoesEmail = value; RaisePropertyChanged(); } }

        public ConfiguracaoEmailDTO ConfiguracaoEmail { get { return configuracaoEmail; } set { configuracaoEmail = value; RaisePropertyChanged(); } }

        public ObservableCollection<RelatorioInfo> Files { get { return files; } set { files = value; RaisePropertyChanged(); } }

        /// <summary>
        /// WorkArea excludes the taskbar. For example, a 1920x1040 work area and a 1536x756 window
        /// give Left 192 and Top 142.
        /// </summary>
        void CenterWindowOnScreen()
        {
            Rect workingArea = SystemParameters.WorkArea;
            Left = (workingArea.Width - Width) / 2 + workingArea.Left;
            Top = (workingArea.Height - Height) / 2 + workingArea.Top;
        }

        /// <summary>
        /// Escape closes the window from anywhere in it, because the preview event is seen before
        /// child controls handle the key.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the setters pass no argument.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
