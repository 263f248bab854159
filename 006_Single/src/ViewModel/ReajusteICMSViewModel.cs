/*
 * Edits the ICMS adjustment rules of the fiscal module. The active rules are listed on load,
 * selecting a row loads it into the form, and Save or Remove send it to the API. The form binds to
 * wrapper properties that read and write straight into Entity, so replacing Entity refreshes every
 * binding at once. Save is enabled only while both CFOPs are set, and the CFOP wrappers
 * re-evaluate that on each change. CST values are shown as enum descriptions and converted back on
 * write.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Model;
using Single.Services;
using ApiClient;
using Dominio.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Single.ViewModel;

[Module(Modules.Fiscal, SubModules.ReajusteICMS)]
public class ReajusteICMSViewModel : BuscaBaseViewModel<ReajusteICMSDTO>
{
    /// <summary>
    /// Shorthand for the base class Controller, typed to this DTO.
    /// </summary>
    private ApiClient.Controllers.IController<ReajusteICMSDTO> _controller => Controller;
    public ReajusteICMSViewModel(ISessionService session) : base(session)
    {
        SaveCommand = new RelayCommand(Save, CanSave);
        RemoveCommand = new RelayCommand<ReajusteICMSDTO>(Remove);

        CstsICMS = EnumExtensions.GetEnumListDescriptions<CstICMS>(typeof(CstICMS));
        CstsICMSDestino = EnumExtensions.GetEnumListDescriptions<CstICMS>(typeof(CstICMS));

        // An empty entity up front gives the form wrappers a target, since their setters write
        // into Entity without a null check.
        Entity = new();
    }

    protected override void FillItems()
    {
        Items?.FillItems(14);
    }

    private ReajusteICMSDTO? entity;
    /// <summary>
    /// The Entity property's name.
    /// </summary>
    public ReajusteICMSDTO? Entity
    {
        get => entity;
        set
        {
            entity = value;
            SaveCommand?.NotifyCanExecuteChanged();
            // A null property name raises change for all properties, so Cfop, CstICMS, Aliquota,
            // Inserting and the rest re-read the new entity.
            RaisePropertyChanged(null);
        }
    }

    public CfopDTO? Cfop
    {
        get => Entity?.Cfop;
        set
        {
            Entity.Cfop = value;
            RaisePropertyChanged(nameof(Cfop));
            SaveCommand?.NotifyCanExecuteChanged();
        }
    }
    public CfopDTO? CfopDestino
    {
        get => Entity?.CfopDestino;
        set
        {
            Entity.CfopDestino = value;
            RaisePropertyChanged(nameof(CfopDestino));
            SaveCommand?.NotifyCanExecuteChanged();
        }
    }

    public List<string> CstsICMS { get; set; }
    public string? CstICMS
    {
        // Shown as the enum description so it matches an entry of CstsICMS; the setter converts
        // the chosen text back to the enum.
        get => Entity?.CstICMS.GetDescriptionFromEnum();
        set
        {
            Entity.CstICMS = value.GetEnumFromDescription<CstICMS>();
            RaisePropertyChanged(nameof(CstICMS));
        }
    }
    public List<string> CstsICMSDestino { get; set; }
    public string? CstICMSDestino
    {
        get => Entity?.CstICMSDestino.GetDescriptionFromEnum();
        set
        {
            Entity.CstICMSDestino = value.GetEnumFromDescription<CstICMS>();
            RaisePropertyChanged(nameof(CstICMSDestino));
        }
    }

    public decimal Aliquota
    {
        get => Entity?.Aliquota ?? 0;
        set
        {
            Entity.Aliquota = value;
            RaisePropertyChanged(nameof(Aliquota));
        }
    }
    public decimal AliquotaDestino
    {
        get => Entity?.AliquotaDestino ?? 0;
        set
        {
            Entity.AliquotaDestino = value;
            RaisePropertyChanged(nameof(AliquotaDestino));
        }
    }

    public bool Inserting
    {
        get => Entity?.IsNew ?? false;
        // Derived from Entity.IsNew; the setter ignores its value and only raises the change
        // notification.
        set => RaisePropertyChanged(nameof(Inserting));
    }



    public RelayCommand? SaveCommand { get; set; }
    public RelayCommand<ReajusteICMSDTO>? RemoveCommand { get; set; }

    protected override void Loaded()
    {
        Search();
    }

    protected override ISearchInfo GetSearchInfo()
    {
        return new SearchInfo { Take = 0, Page = 0, Status = SearchEntityStatus.Ativo };
    }

    protected override void New()
    {
        Entity = new();
        // Unchecks every selected row so no row stays highlighted while a new record is entered.
        Items?.Where(x => x.IsSelected).ToList()?.ForEach(x => x.IsSelected = false);
        SelectedItem = null;
    }

    #region Methods
    private async void Save()
    {
        if (Entity == null) return;

        // Read before saving because Entity is replaced by the server's copy. Only a record that
        // was new is inserted at the top of Items.
        bool inserting = Entity.IsNew;
        var result = await _controller.Save(Entity);

        if (result.ProccessResult(this))
        {
            Entity = result.Value;

            if (inserting)
                Items?.Insert(0, Entity);
        }

        FillItems();
    }
    private async void Remove(ReajusteICMSDTO? reajusteICMS)
    {
        if (reajusteICMS == null) return;

        if (!DialogHelper.YesOrNo("Deseja realmente remover esse reajuste?")) return;

        var result = await ApiHandler.ReajusteICMSController().Delete(reajusteICMS.Id);

        if (result.ProccessResult(this))
        {
            Items?.Remove(reajusteICMS);

            // If the removed rule is the one open in the form, the form is reset to a new record.
            if (Entity?.Id == reajusteICMS.Id)
                New();
        }

        FillItems();
    }

    private bool CanSave()
    {
        // Only the entity and both CFOPs are required; CST and rate fields are not checked.
        return Entity != null && Cfop != null && CfopDestino != null;
    }

    protected override void SelectItem(ReajusteICMSDTO? item)
    {
        base.SelectItem(item);

        // Rows flagged Filler are not loaded into the form.
        if (item != null && !item.Filler)
            Entity = item;

    }
    #endregion
}
