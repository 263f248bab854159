/*
 * Edits a customer, adding a list of group names and a list of the customer's contracts on top of
 * the person base. Loaded fetches the group names from the API, and SetEntity loads the contracts
 * of an existing customer or starts an empty list for a new one. Contracts are added through a
 * search dialog and removed after confirmation with an immediate API call. Save re-sends every
 * non-filler contract link before the base save, and does so only when editing.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel;

/// <summary>
/// ViewModel de cadastro de Pessoas
/// </summary>
public class CadastroClienteViewModel : CadastroPessoaViewModel<ClienteDTO>
{
    #region ATRIBUTOS

    private ObservableCollection<string> grupos;
    private ObservableCollection<ContratoClienteDTO> contratos;
    #endregion

    #region CONSTRUTORES

    /// <summary>
    /// Construtor do ViewModel
    /// </summary>
    public CadastroClienteViewModel(ISessionService session) : base(session: session)
    {
        Grupos = new();

        AddContratoClienteCommand = new RelayCommand(AddContratoCliente);
        RemoveContratoClienteCommand = new RelayCommand<ContratoClienteDTO>(RemoveContratoCliente);
    }

    #endregion

    #region MÉTODOS

    protected override async void Loaded()
    {
        base.Loaded();

        // Groups are replaced as a whole only when ProccessResult accepts the result; otherwise
        // the list created in the constructor stays.
        var result = await ApiHandler.ClientesController().GetGrupos();
        if (this.ProccessResult(result))
        {
            ObservableCollection<string> grupos = new();
            foreach (var item in result.Value)
                grupos.Add(item);

            Grupos = grupos;
        }
    }

    protected override void SetEntity()
    {
        base.SetEntity();

        SetTitle();

        // LoadContratos is async void and is not awaited: it sets Contratos to an empty list
        // before its first await, so the FillItems below works on that empty list, and
        // LoadContratos fills again once the response arrives.
        if (!(Entity?.IsNew ?? false))
            LoadContratos();
        else
            Contratos = [];

        Contratos?.FillItems(8);

        // Grupo reads from Entity, so its binding is refreshed for the new entity.
        RaisePropertyChanged(nameof(Grupo));
    }

    private async void LoadContratos()
    {
        Contratos = [];

        var response = await ApiHandler.ContratoController().GetContratosPorCliente(Entity.Id);

        // A null Value leaves the empty list in place.
        if (response.Value is not null)
        {
            Contratos = new ObservableCollection<ContratoClienteDTO>(response.Value);
        }

        Contratos.FillItems(8);
    }


    #endregion

    #region COMANDOS

    public RelayCommand AddContratoClienteCommand { get; set; }

    public RelayCommand<ContratoClienteDTO> RemoveContratoClienteCommand { get; set; }

    public override async Task<ClienteDTO> Save()
    {
        // When inserting, no contract links are sent here; only the base save runs.
        if (!Inserting)
        {
            foreach (var contratoCliente in Contratos?.Where(x => !x.Filler) ?? [])
            {
                // Each link is rebuilt from the row with the current customer, and a missing start
                // date becomes today; one AddClientes call is made per contract.
                var cliente = new ContratoClienteDTO
                {
                    Cliente = this.Entity,
                    Contrato = contratoCliente.Contrato,
                    DiaVencimento = contratoCliente.DiaVencimento,
                    DataInicio = contratoCliente.DataInicio ?? DateTime.Today,
                    DataFinal = contratoCliente.DataFinal,
                };

                var inf = new ContratoInfo
                {
                    Contrato = contratoCliente.Contrato,
                    ContratosCliente = [cliente]
                };

                await ApiHandler.ContratoController().AddClientes(inf);
            }
        }

        await base.Save();

        // Returns Entity rather than the result of the base save.
        return Entity;
    }

    private void AddContratoCliente()
    {
        var contrato = DialogHelper.Search<ContratoDTO>(Session);
        if (contrato is not null)
        {
            // Checks for duplicates by contract Id over real rows, so picking a contract that is
            // already listed does nothing; the due day is copied from the contract.
            if (Contratos?.Where(x => !x.Filler && x.Contrato?.Id == contrato.Id).Count() == 0)
            {
                var cliente = new ContratoClienteDTO
                {
                    Cliente = this.Entity,
                    Contrato = contrato,
                    DiaVencimento = contrato.DiaVencimento,
                };

                Contratos.Add(cliente);
            }
        }

        Contratos?.FillItems(8);
    }

    private async void RemoveContratoCliente(ContratoClienteDTO contratoCliente)
    {
        if (contratoCliente is null) return;
        // The API removal runs before the row leaves the list, for new and stored rows alike.
        if (DialogHelper.YesOrNo("Deseja realmente cancelar o Contrato?"))
        {
            await ApiHandler.ContratoController().RemoveCliente(contratoCliente);

            Contratos?.Remove(contratoCliente);

            Contratos?.FillItems(8);
        }
    }

    #endregion

    #region PROPRIEDADES

    public ObservableCollection<string> Grupos
    {
        get => grupos;
        set
        {
            grupos = value;
            RaisePropertyChanged(nameof(Grupos));
        }
    }

    public string Grupo
    {
        get => Entity?.Grupo;
        set
        {
            Entity.Grupo = value;
            RaisePropertyChanged(nameof(Grupo));
        }
    }

    public string NovoGrupo
    {
        get => Grupo;
        set
        {
            // A new group is accepted only while no group is set and the text is not blank;
            // otherwise the value is ignored. Example: with Grupo null, typing X adds X to Grupos
            // and selects it.
            if (!string.IsNullOrWhiteSpace(value) && Grupo == null)
            {
                Grupos?.Add(value);
                Grupo = value;
            }
        }
    }

    public ObservableCollection<ContratoClienteDTO> Contratos
    {
        get => contratos;
        set
        {
            contratos = value;
            RaisePropertyChanged(nameof(Contratos));
        }
    }
    #endregion
}
