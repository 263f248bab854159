/*
 * A WPF page for composing one e-mail and sending it to many recipients picked from CLIENTE or
 * FUNCIONARIO records. Setting TipoPessoa configures the searchPessoa filter and loads the
 * candidate people into Emails through the API. The user moves selected people, or all of them,
 * into Destinatarios, deduplicated by address, or pastes addresses into Text. Send builds one
 * message per recipient with the chosen ConfiguracaoEmail and posts them as one batch. The page is
 * its own DataContext, and every property setter raises PropertyChanged.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using Single.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Email = Single.Model.Email;

namespace Single.View.Relatorios;

[Module(Modules.Relatorios, SubModules.MalaDireta)]
public partial class MalaDireta : Page, INotifyPropertyChanged
{
    /// <summary>
    /// InitializeComponent must run before TipoPessoa is assigned, because that setter calls
    /// searchPessoa.SetSearchInfo and then LoadEmails, which reads searchPessoa.
    /// </summary>
    public MalaDireta()
    {
        InitializeComponent();
        SendCommand = new RelayCommand(Send);
        RefreshCommand = new RelayCommand(Refresh);
        ClearAllCommand = new RelayCommand(ClearAll);
        AddDestinatarioCommand = new RelayCommand(AddDestinatario);
        AddDestinatarioTextCommand = new RelayCommand(AddDestinatarioText);
        RemoveEmailCommand = new RelayCommand<Email>(RemoveEmail);
        AddAllCommand = new RelayCommand(AddAll);
        // Bindings in the XAML resolve against this page's own properties and commands.
        DataContext = this;
        Destinatarios = new ObservableCollection<Email>();
        TiposPessoa = new() { TipoPessoa.CLIENTE, TipoPessoa.FUNCIONARIO };
        // This assignment runs the setter, so it sets the CLIENTE search info and starts the first
        // load of Emails.
        TipoPessoa = TipoPessoa.CLIENTE;
        // Not awaited, so the constructor returns before the configurations arrive;
        // ConfiguracaoEmail stays null until then.
        LoadConfiguracoesEmail();
    }

    /// <summary>
    /// Emails is replaced with an empty collection first, so the list is blank while the request
    /// runs and stays blank if it fails.
    /// </summary>
    public async void LoadEmails()
    {
        Emails = new ObservableCollection<PessoaEmailDTO>();

        Result<List<PessoaEmailDTO>>? result = default;

        // The cast relies on the TipoPessoa setter having stored search info of the matching type
        // in searchPessoa.
        if (TipoPessoa == TipoPessoa.CLIENTE)
            result = await ApiHandler.ClientesController().Emails((SearchClienteInfo)searchPessoa.GetSearchInfo());
        else if (TipoPessoa == TipoPessoa.FUNCIONARIO)
            result = await ApiHandler.FuncionariosController().Emails((SearchFuncionarioInfo)searchPessoa.GetSearchInfo());

        // result stays null when TipoPessoa is neither value, so that case also leaves Emails
        // empty.
        if (result == null || !result.IsSuccess)
            return;

        ObservableCollection<PessoaEmailDTO> pessoasEmail = new();

        foreach (var item in result.Value)
            pessoasEmail.Add(item);

        Emails = pessoasEmail;
    }

    /// <summary>
    /// Only active configurations are fetched, and the first one is preselected; a failed call
    /// leaves both properties unchanged.
    /// </summary>
    async void LoadConfiguracoesEmail()
    {
        var result = await ApiHandler.ConfiguracaoEmailController().Search<SearchInfo>(new() { Status = SearchEntityStatus.Ativo });

        if (result.IsSuccess)
        {
            ObservableCollection<ConfiguracaoEmailDTO> configuracoesEmail = new();

            // A null Items list is treated as empty, which leaves ConfiguracaoEmail null.
            foreach (var item in result.Value.Items ?? new List<ConfiguracaoEmailDTO>())
                configuracoesEmail.Add(item);

            ConfiguracoesEmail = configuracoesEmail;
            ConfiguracaoEmail = ConfiguracoesEmail.FirstOrDefault();
        }
    }

    /// <summary>
    /// Shows the Grupo filter for CLIENTE and the DepartamentoCargo filter for FUNCIONARIO, so the
    /// popup offers only filters that fit the current search info type.
    /// </summary>
    private void Popup_Opened(object sender, EventArgs e)
    {
        if (TipoPessoa == TipoPessoa.CLIENTE)
        {
            searchPessoa.ShowGrupo = true;
            searchPessoa.ShowDepartamentoCargo = false;
        }
        else if (TipoPessoa == TipoPessoa.FUNCIONARIO)
        {
            searchPessoa.ShowGrupo = false;
            searchPessoa.ShowDepartamentoCargo = true;
        }
    }

    /// <summary>
    /// Replaces the text editor with the rendered preview. The HTML is rendered only at this point,
    /// so later edits show only after the box is toggled again.
    /// </summary>
    private void Html_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
        avalonTxt.Visibility = System.Windows.Visibility.Hidden;
        webView.Visibility = System.Windows.Visibility.Visible;
        LoadDesign();
    }

    private void Html_Unchecked(object sender, System.Windows.RoutedEventArgs e)
    {
        avalonTxt.Visibility = System.Windows.Visibility.Visible;
        webView.Visibility = System.Windows.Visibility.Hidden;
    }

    /// <summary>
    /// Reloads with whatever search info searchPessoa currently holds.
    /// </summary>
    private void Filter_Unchecked(object sender, System.Windows.RoutedEventArgs e)
    {
        LoadEmails();
    }

    private void addDestinatarioText_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        togglePlus.IsChecked = false;
    }

    async private void LoadDesign()
    {
        // NavigateToString needs the WebView2 core to be initialized, so this await must come
        // first.
        await webView.EnsureCoreWebView2Async();

        var html = avalonTxt.Text;

        // Blank text leaves the previously rendered page in place.
        if (!string.IsNullOrWhiteSpace(html))
            webView.NavigateToString(html);
    }

    public RelayCommand RefreshCommand { get; set; }
    public RelayCommand AddAllCommand { get; set; }
    public RelayCommand AddDestinatarioCommand { get; set; }
    public RelayCommand AddDestinatarioTextCommand { get; set; }
    public RelayCommand ClearAllCommand { get; set; }
    public RelayCommand<Email> RemoveEmailCommand { get; set; }
    public RelayCommand SendCommand { get; set; }
    /// <summary>
    /// Every message shares the raw avalonTxt text, subject, configuration and session user,
    /// whatever the HTML toggle state. With no recipients, an empty list is still sent to Batch.
    /// </summary>
    async private void Send()
    {
        List<EmailMessageDTO> emails = new();

        foreach (var to in Destinatarios ?? new ObservableCollection<Email>())
        {
            emails.Add(new()
            {
                Message = avalonTxt.Text,
                ConfiguracaoEmail = ConfiguracaoEmail,
                Usuario = SessionHelper.GetSession()?.Usuario,
                Subject = Subject,
                To = to.Endereco
            });
        }

        var result = await ApiHandler.EmailController().Batch(emails);

        if (!result.IsSuccess)
        {
            // On failure, Destinatarios is kept so the send can be retried.
            DialogHelper.MessageBox("Não foi possível enviar os e-mails.");
            return;
        }

        // Recipients are cleared once the batch call succeeds.
        Destinatarios?.Clear();
    }

    void Refresh()
    {
        LoadEmails();
    }
    /// <summary>
    /// When Destinatarios is null, null == false is false, so the method goes on to the prompt
    /// instead of returning.
    /// </summary>
    void ClearAll()
    {
        if (Destinatarios?.Any() == false)
            return;

        if (!DialogHelper.YesOrNo("Limpar os e-mails de destino?"))
            return;

        Destinatarios?.Clear();
    }
    /// <summary>
    /// Each address is added once across the whole list. A person leaves Emails even if all of
    /// their addresses were already present.
    /// </summary>
    void AddDestinatario()
    {
        Destinatarios ??= new ObservableCollection<Email>();
        // ToList takes a snapshot, so the loop can remove items from Emails without changing the
        // collection it enumerates.
        var pessoasEmailSelecionadas = Emails?.Where(x => x.IsSelected).ToList() ?? new List<PessoaEmailDTO>();

        foreach (var pessoaEmail in pessoasEmailSelecionadas)
        {
            foreach (var email in pessoaEmail.Emails ?? new List<string>())
            {
                if (!Destinatarios.Any(x => x.Endereco == email))
                {
                    Destinatarios.Add(new Email
                    {
                        Endereco = email,
                        Pessoa = pessoaEmail
                    });
                }
            }

            Emails?.Remove(pessoaEmail);
        }
    }
    void AddDestinatarioText()
    {
        if (string.IsNullOrWhiteSpace(Text))
            return;

        foreach (var input in Text.Split(Environment.NewLine))
        {
            string email = input.Trim().Trim(',').Trim(';');

            if (email.IsValidEmail())
                Destinatarios?.Add(new Email { Endereco = email });
        }

        // Text is cleared even when some lines were invalid and were dropped.
        Text = string.Empty;
    }
    void RemoveEmail(Email email)
    {
        if (email == null)
            return;

        Destinatarios?.Remove(email);
    }
    /// <summary>
    /// Uses the same per-address deduplication as AddDestinatario, and then empties the candidate
    /// list with a new collection.
    /// </summary>
    void AddAll()
    {
        Destinatarios ??= new ObservableCollection<Email>();

        foreach (var pessoaEmail in Emails ?? new ObservableCollection<PessoaEmailDTO>())
        {
            foreach (var email in pessoaEmail.Emails ?? new List<string>())
            {
                if (!Destinatarios.Any(x => x.Endereco == email))
                {
                    Destinatarios.Add(new Email
                    {
                        Endereco = email,
                        Pessoa = pessoaEmail
                    });
                }
            }
        }

        Emails = new();
    }

    #region prop

    private string? _subject;
    public string? Subject
    {
        get => _subject;
        set
        { _subject = value; RaisePropertyChanged(nameof(Subject)); }
    }
    public List<TipoPessoa> TiposPessoa { get; set; }
    private TipoPessoa _tipoPessoa;
    /// <summary>
    /// The setter has no equality check, so assigning the current value again still resets the
    /// filter and reloads Emails.
    /// </summary>
    public TipoPessoa TipoPessoa
    {
        get => _tipoPessoa;
        set
        {
            _tipoPessoa = value;

            if (value == TipoPessoa.CLIENTE)
            {
                searchPessoa.SetSearchInfo(
                    new SearchClienteInfo()
                    {
                        ComEmail = true,
                        SemPadrao = true,
                        OrderBy = Dominio.Info.OrderBy.Melhores,
                        Status = SearchEntityStatus.Ativo
                    }
                );
            }
            else if (value == TipoPessoa.FUNCIONARIO)
            {
                searchPessoa.SetSearchInfo(
                    new SearchFuncionarioInfo()
                    {
                        ComEmail = true,
                        SemPadrao = true,
                        OrderBy = Dominio.Info.OrderBy.Melhores,
                        Status = SearchEntityStatus.Ativo
                    }
                );
            }

            // LoadEmails reads TipoPessoa, so _tipoPessoa must be stored before this call.
            LoadEmails();
            RaisePropertyChanged(nameof(TipoPessoa));
        }
    }

    private ObservableCollection<ConfiguracaoEmailDTO>? _configuracoesEmail;
    public ObservableCollection<ConfiguracaoEmailDTO>? ConfiguracoesEmail
    {
        get => _configuracoesEmail;
        set
        { _configuracoesEmail = value; RaisePropertyChanged(nameof(ConfiguracoesEmail)); }
    }

    private ConfiguracaoEmailDTO? _configuracaoEmail;
    public ConfiguracaoEmailDTO? ConfiguracaoEmail
    {
        get => _configuracaoEmail;
        set
        { _configuracaoEmail = value; RaisePropertyChanged(nameof(ConfiguracaoEmail)); }
    }

    private ObservableCollection<PessoaEmailDTO>? _emails;
    public ObservableCollection<PessoaEmailDTO>? Emails
    {
        get => _emails;
        set
        { _emails = value; RaisePropertyChanged(nameof(Emails)); }
    }

    private ObservableCollection<Email>? _destinatarios;
    public ObservableCollection<Email>? Destinatarios
    {
        get => _destinatarios;
        set
        { _destinatarios = value; RaisePropertyChanged(nameof(Destinatarios)); }
    }

    private string? _text;
    public string? Text
    {
        get => _text;
        set
        { _text = value; RaisePropertyChanged(nameof(Text)); }
    }

    #endregion

    #region notify

    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// The default name comes from CallerMemberName, but the setters pass nameof explicitly.
    /// </summary>
    protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

    #endregion
}
