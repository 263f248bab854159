/*
 * Generic edit-form view model for one EntityDTO type. It uses an IController<T> from
 * ControllerFactory to move between records and to save them. Assigning Entity runs SetEntity,
 * which refreshes every binding, asks the controller for the navigation state of the current
 * record (unless Previous or Next just did so) and sets the title. Messenger messages load an
 * entity into either the dialog instance or the non-dialog instance, depending on IsDialog. Save
 * validates, stamps the creation date on inserts, locks the UI around the controller call and
 * reports the outcome. IDataErrorInfo errors are read from _validationErrors.
 */
using ApiClient.Controllers;
using ApiClient.Factory;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Extensions;
using Single.Messages;
using Single.Services;
using System.ComponentModel;

namespace Single.ViewModel;

public class CadastroBaseViewModel<T> : ViewModelBase, IDataErrorInfo where T : EntityDTO, new()
{
    protected IController<T> _controller;
    /// <summary>
    /// These hold the flags from the last successful Navigate; CanNext and CanPrevious return them.
    /// </summary>
    protected bool _canNext;
    protected bool _canPrevious;

    /// <summary>
    /// Previous and Next set this before assigning Entity so that SetEntity skips its own Atual
    /// navigation; SetEntity then resets it to false.
    /// </summary>
    private bool _navigated = false;
    private T entity;

    public T Entity 
    { 
        get => entity; 
        set
        {
            entity = value;
            SetEntity();
        }
    }
    /// <summary>
    /// This dictionary is replaced again in the constructor.
    /// </summary>
    protected Dictionary<string, string> _validationErrors = new Dictionary<string, string>();

    public CadastroBaseViewModel(ISessionService session) : base(session, null)
    {
        // Writing the field directly avoids SetEntity, so no navigation call happens during
        // construction.
        entity = new T();
        NextCommand = new(Next, CanNext);
        PreviousCommand = new(Previous, CanPrevious);
        NovoCommand = new(Novo);
        CloneCommand = new(Clone);
        OpenLinkCommand = new(OpenLink);

        ListaStatus = EnumExtensions.GetEnumListDescriptions<Status>(typeof(Status));

        _controller = ControllerFactory.GetController<T>();

        _validationErrors = new();

        // Both instances receive each message, and IsDialog decides which one loads it. A null
        // entity in the message becomes a new blank T.
        WeakReferenceMessenger.Default.Register<CadastroEntityMsg<T>>(this, (r, m) =>
        {
            if (!IsDialog)
            {
                if (m.Entity == null)
                {
                    Entity = new T();
                }
                else
                {
                    Entity = m.Entity;
                }
            }

        });

        WeakReferenceMessenger.Default.Register<CadastroDialogEntityMsg<T>>(this, (r, m) =>
        {
            if (IsDialog)
            {
                if (m.Entity == null)
                {
                    Entity = new T();
                }
                else
                {
                    Entity = m.Entity;
                }
            }

        });

        // Every registered instance handles this, including the sender, so OpenLink also clears
        // its own IsDialog.
        WeakReferenceMessenger.Default.Register<CloseDialogMsg>(this, (r, m) =>
        {
            IsDialog = false;
        });
    }
    
    /// <summary>
    /// A new entity gets "Novo Cadastro" as its title, otherwise the title is its CodigoStr. A null
    /// entity gives a null title.
    /// </summary>
    protected virtual void SetTitle()
    {
        if (Entity?.IsNew == true)
            Title = "Novo Cadastro";
        else
            Title = Entity?.CodigoStr;
    }

    /// <summary>
    /// This overload only stores the field, with no notifications, navigation or title update.
    /// </summary>
    public virtual void SetEntity(T entity)
    {
        this.entity = entity;
    }

    public override void Reload()
    {

    }

    /// <summary>
    /// This is async void, so the Entity setter returns before navigation finishes and SetTitle
    /// runs only after the awaited call completes. Passing null raises change notifications for all
    /// properties.
    /// </summary>
    protected virtual async void SetEntity()
    {
        RaisePropertyChanged(null);
        if (!_navigated)
        {
            await Navigate(NavigationInfo.Direction.Atual);
        }            
        
        _navigated = false;
        SetTitle();
    }

    /// <summary>
    /// A failed navigation returns null and leaves the flags as they were. The returned flags
    /// enable or disable the navigation commands.
    /// </summary>
    private async Task<NavigatedInfo<T>?> Navigate(NavigationInfo.Direction direction)
    {
        // Only the current Codigo and the direction are sent; the controller decides which record
        // is adjacent.
        var result = await _controller.Navigate(new NavigationInfo()
        {
            Codigo = this.Entity?.Codigo,
            NavigationDirection = direction
        });

        var res = result?.Value;

        if (res == null)
            return null;

        _canNext = res.CanNext;
        _canPrevious = res.CanPrevious;

        // The commands re-query CanNext and CanPrevious so the buttons follow the new flags.
        NextCommand?.NotifyCanExecuteChanged();
        PreviousCommand?.NotifyCanExecuteChanged();

        return res;
    }

    public RelayCommand PreviousCommand { get; set; }
    public RelayCommand NextCommand { get; set; }
    public RelayCommand NovoCommand { get; set; }
    public RelayCommand OpenLinkCommand { get; set; }
    public RelayCommand CloneCommand { get; set; }

    /// <summary>
    /// Nothing changes when navigation fails. On success the flags were already updated by
    /// Navigate, so the flag prevents SetEntity from calling Navigate again.
    /// </summary>
    protected virtual async void Previous()
    {
        var res = await Navigate(NavigationInfo.Direction.Anterior);

        if (res != null)
        {
            _navigated = true;
            Entity = res.Entity;
        }
    }

    private bool CanPrevious()
    {
        return _canPrevious;
    }

    protected virtual async void Next()
    {
        var res = await Navigate(NavigationInfo.Direction.Proximo);
        
        if (res != null)
        {
            _navigated = true;
            Entity = res.Entity;
        }

    }

    private bool CanNext()
    {
        return _canNext;
    }

    private void OpenLink()
    {
        WeakReferenceMessenger.Default.Send<CloseDialogMsg>(new CloseDialogMsg());

        WeakReferenceMessenger.Default.Send<OpenItemMenuViewModelMsg>(new OpenItemMenuViewModelMsg(this.GetType(), this.Entity));
    }

    /// <summary>
    /// Inserting is set first; assigning the blank entity then triggers the refresh and navigation
    /// in SetEntity.
    /// </summary>
    protected virtual void Novo()
    {
        Inserting = true;
        this.Entity = new T();
    }

    /// <summary>
    /// Keeps the field values but clears Padrao, Codigo and Id, so the next Save goes out as an
    /// insert. Entity is not reassigned here, so SetEntity does not run.
    /// </summary>
    protected virtual void Clone()
    {
        if (this.Entity == null)
            this.Entity = new T();

        this.Padrao = false;
        this.Entity.Codigo = null;
        this.Codigo = null;
        this.Entity.Id = Guid.Empty;
        Inserting = true;
    }

    /// <summary>
    /// Returns null if validation fails or an exception occurs. Otherwise it returns the saved
    /// entity, or the unchanged current entity when ProccessResult rejects the result.
    /// </summary>
    public virtual async Task<T> Save()
    {
        try
        {
            if (!Validate())
                return null;

            if (Inserting)
                this.Entity.DataCadastro = DateTime.Now;

            Lock(true);
            
            // The second argument is true when an existing record is being updated.
            var result = await _controller.Save(this.Entity, !Inserting);

            if (this.ProccessResult(result))
            {
                // Assigning the saved entity goes through SetEntity, which refreshes the bindings
                // and the navigation state.
                this.Entity = result.Value;

                // A saved record with Padrao true keeps Inserting set, which keeps CanClone true.
                if (Entity.Padrao != true)
                    Inserting = false;

                this.Notification("Salvo com sucesso!");
            }

            return this.Entity;
        }
        catch (Exception ex)
        {
            // On an exception the user is told and null is returned, as for a failed validation;
            // the finally block still releases the lock taken above.
            this.Notification(ex.Message);
            return null;
        }
        finally
        {
            Lock(false);
        }
    }

    private bool inserting;

    public bool Inserting
    {
        get => inserting;
        set
        {
            inserting = value;
            RaisePropertyChanged(nameof(Inserting));
            RaisePropertyChanged(nameof(CanClone));
        }
    }

    /// <summary>
    /// For example, while inserting with Padrao false or null, CanClone is false; when not
    /// inserting, it is always true.
    /// </summary>
    public bool CanClone => Inserting ? Padrao == true : true;

    /// <summary>
    /// The setter ignores its value and only raises a notification, as do those of CanPadrao and
    /// VisibilityPadrao.
    /// </summary>
    public string? Codigo { get => Entity?.CodigoStr; set => RaisePropertyChanged(nameof(Codigo)); }

    public DateTime? DataCadastro
    {
        get => Entity?.DataCadastro;
        set
        {
            Entity.DataCadastro = value;
            RaisePropertyChanged(nameof(DataCadastro));
        }
    }

    public bool? Padrao
    {
        get => Entity?.Padrao;
        set
        {
            Entity.Padrao = value;
            RaisePropertyChanged(nameof(Padrao));
            RaisePropertyChanged(nameof(VisibilityPadrao));
        }
    }

    public bool CanPadrao
    {
        // True only when the session user's Role equals "SuperUser" exactly.
        get => Session.Usuario?.Role == "SuperUser";
        set => RaisePropertyChanged(nameof(CanPadrao));
    }

    public bool VisibilityPadrao
    {
        // For example, with Padrao true and a user who is not a SuperUser this is false; with
        // Padrao false or null it is true.
        get => Padrao != true || CanPadrao;
        set => RaisePropertyChanged(nameof(VisibilityPadrao));
    }

    public List<string> ListaStatus { get; set; }
    public string Status
    {
        get => Entity?.Status?.GetDescriptionFromEnum();
        set
        {
            Entity.Status = value.GetEnumFromDescription<Status>();
            RaisePropertyChanged(nameof(Status));
        }
    }

    /// <summary>
    /// Broadcasts the lock state; Save pairs Lock(true) with Lock(false) in its finally block.
    /// </summary>
    protected void Lock(bool lck)
    {
        WeakReferenceMessenger.Default.Send(new LockMsg(lck));
    }

    /// <summary>
    /// Subclasses override this check; when it returns false, Save stops before locking or calling
    /// the controller.
    /// </summary>
    protected virtual bool Validate()
    {
        return true;
    }

    /// <summary>
    /// Gives one generic message whenever any field has an error, and null when there are none.
    /// </summary>
    public string Error
    {
        get
        {
            if (_validationErrors.Count > 0)
                return "Erros encontrados";
            return null;
        }
    }
    /// <summary>
    /// Returns the message stored for that property name, or null when there is none.
    /// </summary>
    public virtual string this[string columnName]
    {
        get
        {
            if (_validationErrors.ContainsKey(columnName))
                return _validationErrors[columnName];
            return null;
        }
    }
}
