/*
 * Drives a control panel that lists EmpresaDTO companies fifty per page through
 * EmpresasController, optionally filtered by a business group picked from Grupos. Loaded fetches
 * the groups of the user's Single company and puts a blank group first, and assigning Grupo
 * re-runs the search. GetItems flags companies in the Single company's group as GrupoSingle, and
 * the support and block commands stay disabled for those. Suporte switches the session into
 * support mode for a chosen company, sets the session's company list and broadcasts SuporteMsg and
 * ReloadMsg. The Test toggle saves a setting and restarts the application.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace Single.ViewModel;

public class PainelControleViewModel : BuscaBaseViewModel<EmpresaDTO>
{
    private ObservableCollection<GrupoEmpresarialDTO> grupos;
    private GrupoEmpresarialDTO grupo;

    public PainelControleViewModel(ISessionService session) : base(session)
    {
        // LoadGrupos casts Controller to EmpresasController, so it depends on this assignment.
        Controller = ApiHandler.EmpresasController();

        SuporteCommand = new RelayCommand<EmpresaDTO>(Suporte, CanSuporte);

        BloqueioCommand = new RelayCommand<EmpresaDTO>(Bloqueio, CanBloqueio);
    }

    private void SaveTest(bool test)
    {
        // Declining returns without saving; the Test setter still raises its change, so the bound
        // toggle rereads the stored value.
        if (!DialogHelper.YesOrNo("Para prosseguir com esta operação é necessário reiniciar o Single\nProsseguir mesmo assim?"))
        {
            return;
        }

        if (Session.Settings != null)
        {
            Session.Settings.Teste = test;
            LocalFileHelper.SaveSettings(Session.Settings);
        }

        LocalFileHelper.RestartApp();
    }


    protected override void FillItems()
    {
        // Passes 17 to the collection's FillItems extension after each accepted page load.
        Items?.FillItems(17);
    }

    protected override void EndSuporte()
    {
        CollectionViewSource.GetDefaultView(Items).Refresh();
    }


    #region COMMANDS

    public RelayCommand<EmpresaDTO> SuporteCommand
    {
        get;
        set;
    }

    public RelayCommand<EmpresaDTO> BloqueioCommand
    {
        get;
        set;
    }

    #endregion

    #region EVENTS

    protected override async void Loaded()
    {
        base.Loaded();
        // Role and Test are raised after loading so bindings reread values backed by Session.
        await LoadGrupos();

        this.RaisePropertyChanged(nameof(Role));


        RaisePropertyChanged(nameof(Test));
    }

    private async Task LoadGrupos()
    {
        // Uses the first of the user's companies flagged Single; without one, no groups are
        // fetched.
        var idEmpresa = Session.Usuario?.Empresas?.FirstOrDefault(x => x.Single)?.Id;

        if (idEmpresa != null)
        {
            var result = await (Controller as EmpresasController).GetGrupos(idEmpresa.Value);
            if (this.ProccessResult(result))
            {
                ObservableCollection<GrupoEmpresarialDTO> grupos = new();
                foreach (var grupo in result.Value)
                {
                    grupos.Add(grupo);
                }

                Grupos = grupos;
            }
        }

        // A blank group is put first; GetSearchInfo sends no group filter for a Grupo whose IsNew
        // is true.
        Grupos?.Insert(0, new GrupoEmpresarialDTO());

        if (Grupo == null || Grupo.IsNew)
        {
            // Assigning Grupo runs Search through its setter, so this also reloads the list.
            Grupo = Grupos?.FirstOrDefault();
        }

        RaisePropertyChanged(nameof(Grupo));
    }

    protected override async void New()
    {
        var empresa = DialogHelper.CadastroDialog<EmpresaDTO>();
        if (empresa != null)
        {
            // Search runs only when the dialog returns a company; groups are reloaded either way.
            Search();
        }

        await LoadGrupos();
    }

    protected override async void Edit()
    {
        if (!IsSuperUserOrAdministrativo)
        {
            return;
        }

        if (SelectedItem != null && !SelectedItem.Filler)
        {
            DialogHelper.CadastroDialog(SelectedItem);
            await LoadGrupos();
        }
    }

    private async void Suporte(EmpresaDTO empresa)
    {
        if (empresa == null)
        {
            return;
        }

        // Suspended companies need a confirmation before support mode starts.
        if (empresa.Inadimplente && !DialogHelper.YesOrNo("Empresa com status suspenso, continuar?"))
        {
            return;
        }

        Session.SetIsSuporte(true);

        await SessionHelper.StartSession(empresa, Session.Usuario);

        // With a group, the session's company list becomes the group's companies, set only when
        // the result is accepted; without one it is the company alone.
        if (empresa.GrupoEmpresarial != null)
        {
            var result = await ApiHandler.EmpresasController().GetEmpresasGrupoEmpresarial(empresa.GrupoEmpresarial.Id);
            if (this.ProccessResult(result))
            {
                SessionHelper.SetEmpresas(result.Value);
            }
        }
        else
        {
            SessionHelper.SetEmpresas([empresa]);
        }

        // Subscribers are told support mode is on, then asked to reload.
        WeakReferenceMessenger.Default.Send(new SuporteMsg(true));

        WeakReferenceMessenger.Default.Send(new ReloadMsg());
    }

    private bool CanSuporte(EmpresaDTO empresa)
    {
        // Offered only for a company other than the session's and outside the Single company's
        // group; a null Session.Empresa counts as other. The user's role then decides.
        if(empresa != null && (Session.Empresa?.Id != empresa.Id && !empresa.GrupoSingle))
        {
            return IsSuperUserOrSuporte;
        }

        return false;
    }

    private void Bloqueio(EmpresaDTO empresa)
    {

    }

    private bool CanBloqueio(EmpresaDTO empresa)
    {
        if (empresa != null && (Session.Empresa?.Id != empresa.Id && !empresa.GrupoSingle))
        {
            return IsSuperUserOrAdministrativo;
        }

        return false;
    }

    #endregion

    protected override ISearchInfo GetSearchInfo()
    {
        // Page follows CurrentPage with fifty companies per page in alphabetical order;
        // RemoveGrupoSingle is set for every user who is not a super user.
        return new SearchEmpresaInfo()
        {
            Search = SearchText,
            Status = Status,
            IdEmpresaSingle = Session.Usuario?.Empresas?.FirstOrDefault(x => x.Single)?.Id,
            IdGrupoEmpresarial = (Grupo != null && !Grupo.IsNew) ? Grupo.Id : null,
            OrderBy = OrderBy.Alfabetica,
            Page = CurrentPage,
            Take = 50,
            RemoveGrupoSingle = !IsSuperUser
        };
    }

    protected override async Task<Dominio.Results.Result<SearchedInfo<EmpresaDTO>>> GetItems()
    {
        var result = await base.GetItems();

        var grupo = Session.Usuario?.Empresas?.FirstOrDefault(x => x.Single)?.GrupoEmpresarial;

        if (result.IsSuccess)
        {
            foreach (var id in result.Value.Items ?? [])
            {
                // Marks companies that share the group of the user's Single company. CanSuporte
                // and CanBloqueio exclude these. When the Single company has no group, no company
                // is marked.
                id.GrupoSingle = grupo != null && (id.GrupoEmpresarial?.Id == grupo.Id);
            }
        }

        return result;
    }

    #region PUBLIC PROPERTIES

    public ObservableCollection<GrupoEmpresarialDTO> Grupos
    {
        get => grupos;
        set
        {
            grupos = value;
            RaisePropertyChanged(nameof(Grupos));
        }
    }

    public GrupoEmpresarialDTO Grupo
    {
        get => grupo;
        set
        {
            grupo = value;
            // Every assignment triggers Search, including the one made in LoadGrupos.
            Search();
            RaisePropertyChanged(nameof(Grupo));
        }
    }

    public bool Test
    {
        get => Session.Settings?.Teste == true;
        set 
        {
            SaveTest(value);
            RaisePropertyChanged(nameof(Test));
        }
    }

    public string Role => Session.Usuario?.Role;

    #endregion
}
