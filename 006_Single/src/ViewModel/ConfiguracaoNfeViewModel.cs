/*
 * Edits the NF-e configuration fetched with GetByEmpresa, along with its list of authorized
 * people. The constructor builds a description list for each enum-backed choice, and each matching
 * property converts between that description and the enum value stored on Entity. Loaded fetches
 * the entity, or creates a new one when none comes back, and copies Autorizados into Pessoas. Save
 * stores the entity first and the authorized people second, then hands the saved entity to
 * SessionHelper. Most properties pass straight through to Entity: they read it with a null check
 * but write it without one, so Loaded must assign it first.
 */
using System.Collections.ObjectModel;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Services;

namespace Single.ViewModel;

[Module(Modules.Configuracoes, SubModules.NFe)]
public class ConfiguracaoNfeViewModel : CadastroBaseViewModel<ConfiguracaoNfeDTO>
{
    public ConfiguracaoNfeViewModel(ISessionService session) : base(session)
    {
        ListaVersaoNfe = EnumExtensions.GetEnumListDescriptions<VersaoNfe>(typeof(VersaoNfe));
        ListaIdentificacaoAmbiente = EnumExtensions.GetEnumListDescriptions<IdentificacaoAmbiente>(typeof(IdentificacaoAmbiente));
        ListaFormatoImpressaoDanfe = EnumExtensions.GetEnumListDescriptions<FormatoImpressaoDanfe>(typeof(FormatoImpressaoDanfe));
        // NFC-e printing reuses the FormatoImpressaoDanfe enum, and its setter below converts with
        // that same enum.
        ListaFormatoImpressaoNfce = EnumExtensions.GetEnumListDescriptions<FormatoImpressaoDanfe>(typeof(FormatoImpressaoDanfe));
        ListaIndicadorSincronizacaoNfe = EnumExtensions.GetEnumListDescriptions<IndicadorSincronizacao>(typeof(IndicadorSincronizacao));
        ListaIndicadorSincronizacaoNfce = EnumExtensions.GetEnumListDescriptions<IndicadorSincronizacao>(typeof(IndicadorSincronizacao));
        ListaProcessoEmissaoNfe = EnumExtensions.GetEnumListDescriptions<ProcessoEmissaoNfe>(typeof(ProcessoEmissaoNfe));
        ListaVersaoQrCode = EnumExtensions.GetEnumListDescriptions<VersaoQrCode>(typeof(VersaoQrCode));
        AddPessoaCommand = new RelayCommand(AddPessoa);
        RemovePessoaCommand = new RelayCommand<PessoaDTO>(RemovePessoa!);
        Pessoas = [];
    }

    protected override async void Loaded()
    {
        // The shared controller is cast to ConfiguracaoNfeController because GetByEmpresa only
        // exists on that type.
        Result<ConfiguracaoNfeDTO> result = await (_controller as ConfiguracaoNfeController)!.GetByEmpresa();
        Entity = result.Value!;
        // A missing value leaves a fresh entity, so the later Entity! writes have a target.
        Entity ??= new();
        // FillItems(4) is applied again after every change to this list, and Save drops items
        // flagged Filler.
        Pessoas = new ObservableCollection<PessoaDTO>(Entity.Autorizados ?? []);
        Pessoas.FillItems(4);
    }
    protected override void SetEntity()
    {
        if (Entity == null)
        {
            return;
        }
        // A null property name signals that every property changed, which refreshes all the
        // pass-through properties on Entity at once.
        RaisePropertyChanged(null);
    }

    public RelayCommand AddPessoaCommand { get; set; } = null!;
    public RelayCommand<PessoaDTO> RemovePessoaCommand { get; set; } = null!;
    public RelayCommand SelectItemCommand { get; set; } = null!;
    private void AddPessoa()
    {
        // People are appended in the order the dialog returns them, without checking for ones
        // already in the list.
        List<PessoaDTO> pessoas = DialogHelper.SearchSelectable<PessoaDTO>(Session);
        foreach (PessoaDTO pessoa in pessoas!)
        {
            Pessoas?.Add(pessoa);
        }
        Pessoas?.FillItems(4);
    }
    private void RemovePessoa(PessoaDTO pessoa)
    {
        // A null command parameter is ignored, but the list is still refilled.
        if (pessoa != null)
        {
            Pessoas?.Remove(pessoa);
        }
        Pessoas?.FillItems(4);
    }

    public override async Task<ConfiguracaoNfeDTO> Save()
    {
        Lock(true);
        try
        {
            if(Inserting)
            {
                // DataCadastro is only set for a new configuration, so an update keeps the stored
                // date.
                Entity.DataCadastro = DateTime.Now;
            }
            // The second argument is true when the entity is being updated rather than inserted.
            Result <ConfiguracaoNfeDTO> result = await _controller!.Save(Entity!, !Inserting);
            if (!ProccessResult(result))
                return null!;
            Entity = result.Value!;
            // Inserting is cleared before the authorized people are saved. If that second call
            // fails and the user saves again, the entity is then updated instead of inserted a
            // second time.
            Inserting = false;
            // Items flagged Filler are filtered out so that only real people are sent.
            Result<bool> autorizados = await ((ConfiguracaoNfeController)_controller!).SaveAutorizados((Pessoas?.Where(x => !x.Filler) ?? []).ToList()!);
            if (!ProccessResult(autorizados))
                return null!;
            Notification("Salvo com sucesso!");
            // The saved configuration is handed to SessionHelper only after both calls succeed.
            SessionHelper.SetConfiguracaoNfe(Entity);
            return Entity;
        }
        catch(Exception ex)
        {
            // Any failure shows its message and returns null, so a dialog stays open; Lock is still
            // released in finally.
            Notification(ex.Message);
            return null!;
        }
        finally
        {
            Lock(false);
        }
    }
    public List<string> ListaVersaoNfe { get; set; } = null!;
    public string VersaoNfe
    {
        // Returns null when Entity is null. Otherwise the enum value is shown as its description,
        // the same text used in ListaVersaoNfe.
        get { return Entity?.VersaoNfe.GetDescriptionFromEnum()!; }
        set
        {
            // The selected description is turned back into the enum. This throws when Entity is
            // null.
            Entity!.VersaoNfe = value.GetEnumFromDescription<VersaoNfe>();
            RaisePropertyChanged("VersaoNfe");
        }
    }

    public List<string> ListaIdentificacaoAmbiente { get; set; } = null!;
    public string IdentificacaoAmbiente
    {
        get { return Entity?.IdentificacaoAmbiente.GetDescriptionFromEnum()!; }
        set
        {
            Entity!.IdentificacaoAmbiente = value.GetEnumFromDescription<IdentificacaoAmbiente>();
            RaisePropertyChanged("IdentificacaoAmbiente");
        }
    }

    public List<string> ListaFormatoImpressaoDanfe { get; set; } = null!;
    public string FormatoImpressaoDanfe
    {
        get { return Entity?.FormatoImpressaoDanfe.GetDescriptionFromEnum()!; }
        set
        {
            Entity!.FormatoImpressaoDanfe = value.GetEnumFromDescription<FormatoImpressaoDanfe>();
            RaisePropertyChanged("FormatoImpressaoDanfe");
        }
    }

    public List<string> ListaFormatoImpressaoNfce { get; set; } = null!;
    public string FormatoImpressaoNfce
    {
        get { return Entity?.FormatoImpressaoNfce.GetDescriptionFromEnum()!; }
        set
        {
            Entity!.FormatoImpressaoNfce = value.GetEnumFromDescription<FormatoImpressaoDanfe>();
            RaisePropertyChanged("FormatoImpressaoNfce");
        }
    }

    public List<string> ListaIndicadorSincronizacaoNfe { get; set; } = null!;
    public string IndicadorSincronizacaoNfe
    {
        get { return Entity?.IndicadorSincronizacaoNfe.GetDescriptionFromEnum()!; }
        set
        {
            Entity!.IndicadorSincronizacaoNfe = value.GetEnumFromDescription<IndicadorSincronizacao>();
            RaisePropertyChanged("IndicadorSincronizacaoNfe");
        }
    }

    public List<string> ListaIndicadorSincronizacaoNfce { get; set; } = null!;
    public string IndicadorSincronizacaoNfce
    {
        get { return Entity?.IndicadorSincronizacaoNfce.GetDescriptionFromEnum()!; }
        set
        {
            Entity!.IndicadorSincronizacaoNfce = value.GetEnumFromDescription<IndicadorSincronizacao>();
            RaisePropertyChanged("IndicadorSincronizacaoNfce");
        }
    }

    public List<string> ListaProcessoEmissaoNfe { get; set; } = null!;
    public string ProcessoEmissaoNfe
    {
        get { return Entity?.ProcessoEmissaoNfe.GetDescriptionFromEnum()!; }
        set
        {
            Entity!.ProcessoEmissaoNfe = value.GetEnumFromDescription<ProcessoEmissaoNfe>();
            RaisePropertyChanged("ProcessoEmissaoNfe");
        }
    }

    /// <summary>
    /// CSC and CIdToken are stored as typed, with no conversion.
    /// </summary>
    public string CSC
    {
        get { return Entity?.CSC!; }
        set
        {
            Entity!.CSC = value;
            RaisePropertyChanged("CSC");
        }
    }

    public string CIdToken
    {
        get { return Entity?.CIdToken!; }
        set
        {
            Entity!.CIdToken = value;
            RaisePropertyChanged("CIdToken");
        }
    }
    public List<string> ListaVersaoQrCode { get; set; } = null!;
    public string VersaoQrCode
    {
        get { return Entity?.VersaoQrCode.GetDescriptionFromEnum()!; }
        set
        {
            Entity!.VersaoQrCode = value.GetEnumFromDescription<VersaoQrCode>();
            RaisePropertyChanged("VersaoQrCode");
        }
    }
    public bool EmailAutomatico
    {
        // Shows false when no entity is loaded.
        get { return Entity?.EmailAutomatico ?? false; }
        set
        {
            Entity!.EmailAutomatico = value;
            RaisePropertyChanged("EmailAutomatico");
        }
    }
    public ConfiguracaoEmailDTO ConfiguracaoEmail
    {
        get { return Entity?.ConfiguracaoEmail!; }
        set
        {
            Entity!.ConfiguracaoEmail = value;
            RaisePropertyChanged("ConfiguracaoEmail");
        }
    }
    public TemplateEmailDTO TemplateEmail 
    {
        get { return Entity?.TemplateEmail!; }
        set
        {
            Entity!.TemplateEmail = value;
            RaisePropertyChanged("TemplateEmail");
        }
    }

    private ObservableCollection<PessoaDTO> pessoas = null!;
    public ObservableCollection<PessoaDTO> Pessoas
    {
        get { return pessoas; }
        set
        {
            pessoas = value;
            RaisePropertyChanged("Pessoas");
        }
    }
    public decimal ValorMaximoNaoIdentificado
    {
        // Shows 0 when no entity is loaded.
        get { return Entity?.ValorMaximoNaoIdentificado ?? 0; }
        set
        {
            Entity!.ValorMaximoNaoIdentificado = value;
            RaisePropertyChanged("ValorMaximoNaoIdentificado");
        }
    }
}
