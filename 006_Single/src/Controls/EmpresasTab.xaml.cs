/*
 * Shows which companies are linked to the bound entity and lets the user link more. When the tab
 * is selected, or Entity changes while it is selected, GetEmpresas builds the controller for the
 * run-time Type through reflection and fetches the linked companies into Empresas. It then fills
 * EmpresasNaoSelecionadas with the session's companies whose Id is not among them. ApplyClick
 * links each ticked company from that second list and moves it to the first on success. Changed
 * reports whether any ticked company is still pending.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.DependencyInjection;
using Single.Services;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.Controls;

public partial class EmpresasTab : TabItem, INotifyPropertyChanged
{
    
    private ISessionService _session;
    public EmpresasTab()
    {
        InitializeComponent();
        DataContext = this;
    }

    protected override void OnSelected(RoutedEventArgs e)
    {
        base.OnSelected(e);
        if(!App.InDesignMode())
        GetEmpresas();
    }

    public EntityDTO? LastLoaded { get; set; }
    private async void GetEmpresas()
    {
        // Cleared first, so even an early return below leaves no pending flag from the previous
        // entity.
        Changed = false;
        _session = App.Current.Services?.GetService<ISessionService>();
        // Nothing loads without a controller type or a saved entity, or when this entity equals
        // LastLoaded, so reselecting the tab does not refetch.
        if (Type == null || Entity == null || Entity.IsNew || Entity == LastLoaded)
            return;

        object? handler = GetController();
        if (handler == null)
            return;

        // ControllerBase<> is closed over Type at run time, and its GetEmpresas is invoked on the
        // controller with the entity Id and three further arguments. The returned object is cast
        // to the expected task type.
        var task = (Task<Result<List<EmpresaDTO>>>?)typeof(ApiClient.Controllers.ControllerBase<>)
            .MakeGenericType(Type)
            .GetMethod("GetEmpresas")
            ?.Invoke(handler,
                new object[] { Entity.Id!,
                "EmpresasTab.xaml", nameof(GetEmpresas), 55 });

        if (task == null)
            return;

        var result = await task;

        // The unlinked list below holds these same session objects, so ticks left from a previous
        // entity would otherwise carry over.
        _session?.Empresas?.ForEach(x => x.IsChecked = false);

        ObservableCollection<EmpresaDTO> empresas;
        if (result.IsSuccess)
        {
            empresas = new();
            foreach (var item in result.Value ?? new())
            {
                empresas.Add(item);
            }
            Empresas = empresas;
        }
        else
        {
            // A failed request clears both lists and leaves the entity unmarked so it is loaded again.
            Empresas = null;
            EmpresasNaoSelecionadas = null;
            LastLoaded = null;
            return;
        }
        LastLoaded = Entity;
        
        if(Empresas==null)
            Empresas = empresas = new();

        empresas = new();
                
        // Example: session companies with Id 1, 2 and 3 and a linked company with Id 2 leave 1 and
        // 3 as choices. A missing session or session list gives an empty list.
        foreach (var item in _session?.Empresas?
            .Where(x => !Empresas.Any(c=> c.Id == x.Id))
            .ToList()?? new())
        {
            empresas.Add(item);            
        }
        EmpresasNaoSelecionadas = empresas;
    }

    /// <summary>
    /// Closes the static ControllerFactory.GetController over Type and calls it; returns null when
    /// Type is unset or the method is not found.
    /// </summary>
    object? GetController()
    {
        if (Type == null)
            return null;

        return typeof(ApiClient.Factory.ControllerFactory)
            .GetMethod("GetController")
            ?.MakeGenericMethod(Type)
            .Invoke(null, null);
    }

    private async void ApplyClick(object sender, RoutedEventArgs e)
    {
        var controller = GetController();
        if (controller == null || Type == null) return;
        // ToList takes a snapshot, so the loop can remove linked companies from
        // EmpresasNaoSelecionadas without altering the sequence it iterates.
        var empresas = EmpresasNaoSelecionadas?.Where(x => x.IsChecked)?.ToList();
        foreach (var empresa in empresas??new())
        {
            
            var info = new LinkEmpresaInfo
            {
                EmpresaId = empresa.Id,
                EntityId = Entity.Id!

            };
            
            var task = (Task<Result<bool>>?)typeof(ApiClient.Controllers.ControllerBase<>)
            .MakeGenericType(Type)
            .GetMethod("LinkEmpresa")
            ?.Invoke(controller,
                new object[] { info,
                "EmpresasTab.xaml", nameof(ApplyClick), 97 });

            // A null task or a failed result skips the move.
            if(task == null || !(await task).IsSuccess)
                continue;

            Empresas?.Add(empresa);
            EmpresasNaoSelecionadas?.Remove(empresa);
        };
        // Ticked companies whose link failed stay in the unlinked list and remain pending.
        Changed = EmpresasNaoSelecionadas?.Any(x => x.IsChecked) == true;
    }

    public Type? Type { get; set; }
    public event PropertyChangedEventHandler? PropertyChanged;

    private ObservableCollection<EmpresaDTO>? empresas;

    public ObservableCollection<EmpresaDTO>? Empresas
    {
        get
        {
            return empresas;
        }
        set
        {
            empresas = value;
            RaisePropertyChanged();
        }
    }

    private ObservableCollection<EmpresaDTO>? empresasNaoSelecionadas;   

    public ObservableCollection<EmpresaDTO>? EmpresasNaoSelecionadas
    {
        get
        {
            return empresasNaoSelecionadas;
        }
        set
        {
            empresasNaoSelecionadas = value;
            RaisePropertyChanged();
        }
    }
    private bool changed;

    /// <summary>
    /// Entity_Changed reloads only while the tab is selected; otherwise OnSelected loads later.
    /// </summary>
    public static readonly DependencyProperty EntityProperty
        = DependencyProperty.Register("Entity", typeof(EntityDTO), typeof(EmpresasTab)
        , new PropertyMetadata(new PropertyChangedCallback(Entity_Changed)));

    public EntityDTO? Entity
    {
        get
        {
            return (EntityDTO?)GetValue(EntityProperty);
        }
        set
        {
            SetValue(EntityProperty, value);
        }
    }

    private static void Entity_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var f = (EmpresasTab)d;
        if (!f.IsSelected || f.Entity == null || f.Entity.IsNew)
            return;

        f.GetEmpresas();
    }

    public bool Changed
    {
        get
        {
            return changed;
        }
        set
        {
            changed = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// True while at least one unlinked company is ticked.
    /// </summary>
    private void CheckedChanged(object sender, RoutedEventArgs e)
    {
        Changed = EmpresasNaoSelecionadas?.Any(x => x.IsChecked) == true;
    }

    protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
