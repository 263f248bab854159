using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Info;
using Microsoft.Extensions.Logging;
using Single.Helper;
using Single.Interfaces;
using Single.Messages;
using Single.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Single.ViewModel;

/// <summary>
/// Classe base para os ViewModels
/// seta valores padrão e possui alguns métodos auxiliares
/// </summary>
public class ViewModelBase : INotifyPropertyChanged, IFramePage
{
    /// <summary>
    /// Evento para notificar alteração de propriedade
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Título da página
    /// </summary>
    private string title = string.Empty;
    public string Title { get => title; set { title = value; RaisePropertyChanged(nameof(Title)); } }

    public bool IsSuporte
    {
        get => Session.IsSuporte;
    }

    public bool Modal
    {
        get => modal;
        set { modal = value; RaisePropertyChanged(); }
    }

    public string? UserRole => Session.Usuario?.Role;

    public bool IsSingle => Session.Empresa?.Single ?? false;

    public bool IsServico => Session.Empresa?.Servico ?? false;

    public bool ControlaMesa => Session.Empresa?.Mesa ?? false;

    public bool IsSuperUserOrAdministrativoOrSuporte => Dominio.Enumerations.Roles.IsSuperUserOrAdministrativoOrSuporte(UserRole);

    public bool IsSuperUserOrAdministrativo => Dominio.Enumerations.Roles.IsSuperUserOrAdministrativo(UserRole);

    public bool IsSuperUserOrSuporte => Dominio.Enumerations.Roles.IsSuperUserOrSuporte(UserRole);

    public bool IsSuperUser => Dominio.Enumerations.Roles.IsSuperUser(UserRole);

    /// <summary>
    /// Combines the session's support flag with the super-user role check.
    /// </summary>
    public bool IsSuporteOrSuperUser => IsSuporte || IsSuperUser;

    public bool IsDialog { get; set; } = false;

    protected ISessionService Session { get; }

    protected ILogger? Logger { get; }

    private bool modal;

    public CommunityToolkit.Mvvm.Input.RelayCommand LoadedCommand { get; set; }

    public CommunityToolkit.Mvvm.Input.RelayCommand ReloadCommand { get; set; }

    public ViewModelBase(ISessionService session, ILogger? logger = null)
    {
        Session = session;
        Logger = logger;
        LoadedCommand = new RelayCommand(Loaded);
        // Every instance subscribes through the weak messenger, so the subscription alone does not
        // keep the view model alive. Support mode switching on or off is routed to the two hooks
        // below.
        WeakReferenceMessenger.Default.Register<SuporteMsg>(this, (r, m) =>
        {
            if (m.Suporte)
            {
                StartSuporte();
            }
            else
            {
                EndSuporte();
            }
        });
    }

    /// <summary>
    /// Evento de carregamento da página
    /// </summary>
    protected virtual void Loaded() { }

    /// <summary>
    /// The support hooks do nothing by default. Subclasses override them to react when support mode
    /// starts or ends.
    /// </summary>
    protected virtual void StartSuporte() {}

    protected virtual void EndSuporte() { }

    public virtual void Notification(string notification, NotificationMsg.NotificationType type = NotificationMsg.NotificationType.None, string? message = null)
    {
        WeakReferenceMessenger.Default.Send(new NotificationMsg(notification, type, message));
    }

    /// <summary>
    /// True when the result succeeded. A failure is shown as an error notification: the given
    /// message with the error as detail, or the error itself when no message is given.
    /// </summary>
    public bool ProccessResult<T>(Dominio.Results.Result<T> result, string? message = null)
    {
        if (result?.IsSuccess == true) return true;

        var error = result?.Error?.ToString() ?? "Erro desconhecido";
        if (string.IsNullOrWhiteSpace(message))
            Notification(error, NotificationMsg.NotificationType.Error);
        else
            Notification(message, NotificationMsg.NotificationType.Error, error);

        return false;
    }

    /// <summary>
    /// Notifica alteração de propriedade
    /// </summary>
    /// <param name="name"></param>
    protected void RaisePropertyChanged([CallerMemberName] string name = "")
    {
        // When no name is passed, CallerMemberName supplies the calling property's name, so
        // setters such as Modal can call this without arguments.
        PropertyChanged?.Invoke(this, new(name));
    }

    public virtual void Reload()
    {
        Loaded();
    }

    /// <summary>
    /// Seleciona uma entidade
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="propertyName"></param>
    public void SelectEntity<T>(string propertyName, ISearchInfo? searchInfo = null) where T : EntityDTO, new()
    {
        var entity = DialogHelper.Search<T>(Session, searchInfo);
        if (entity != null)
        {
            // The property is found by name, through reflection on the runtime type. A misspelled
            // or missing name leaves the selection unapplied. Because the value goes through the
            // public setter, that property's own change notification still runs.
            GetType().GetProperty(propertyName)?.SetValue(this, entity);
        }
    }

    /// <summary>
    /// Abre para cadastro de uma entidade
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="propertyName"></param>
    /// <param name="entity"></param>
    /// <returns></returns>
    public T? CadastroEntity<T>(T? entity, string? propertyName = null) where T : EntityDTO, new()
    {
        var e = DialogHelper.CadastroDialog(entity);
        // The result is written back only when a property name is given. It is returned either
        // way, so callers can use it without binding.
        if (e != null && !string.IsNullOrWhiteSpace(propertyName))
        {
            GetType().GetProperty(propertyName)?.SetValue(this, e);
        }
        return e;
    }

    public virtual void LostConnection()
    {
        // The no-connection notice is sent before open dialogs are told to close.
        WeakReferenceMessenger.Default.Send(new NoConnectionMsg());
        WeakReferenceMessenger.Default.Send(new CloseDialogMsg());
    }
}
