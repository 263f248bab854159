using ApiClient;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Results;
using Single.Extensions;
using Single.Messages;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Single.ViewModel;

[Module(Modules.Cadastros, SubModules.Patrimonio)]
public class CadastroBemViewModel : CadastroBaseViewModel<BemDTO>
{
    public CadastroBemViewModel(ISessionService session) : base(session)
    {
        ListaTipoBem = EnumExtensions.GetEnumListDescriptions<TipoBem>(typeof(TipoBem));
    }

    protected override void Loaded()
    {
        SetTitle();
        Inserting = Entity?.IsNew ?? false;
    }

    protected override void SetTitle()
    {
        if (Entity?.IsNew ?? false)
        {
            Title = "Novo Cadastro";
            return;
        }
        Title = Entity?.Descricao;
    }

    protected override async void SetEntity()
    {
        // A saved vehicle that is not yet a VeiculoDTO is refetched through the vehicle endpoint so
        // it carries Placa; base.SetEntity runs only after that fetch completes.
        if (Entity?.IsNew == false && Entity.TipoBem == Dominio.Enumerations.TipoBem.VEICULO && Entity is not VeiculoDTO)
        {
            Entity = (await ApiHandler.BemController().GetVeiculo(Entity.Id)).Value;
        }
        base.SetEntity();
    }

    public override async Task<BemDTO> Save()
    {
        try
        {
            if (Inserting)
            {
                // The registration date is stamped before validation, so a failed validation still
                // leaves it set on the entity.
                Entity.DataCadastro = DateTime.Now;
            }
            if (!Validate())
            {
                return Entity;
            }

            // Lock is released in finally, so the screen unlocks even when a save call throws.
            Lock(true);

            if (Entity?.TipoBem == Dominio.Enumerations.TipoBem.GERAL)
            {
                var result = await _controller.Save(Entity, !Inserting);
                if (!this.ProccessResult(result)) return Entity;
                Entity = result.Value;
            }
            else
            {
                // Any type other than GERAL goes through SaveVeiculo; if Entity is not a
                // VeiculoDTO the cast passes null.
                var result = await ApiHandler.BemController().SaveVeiculo(Entity as VeiculoDTO);
                if (!this.ProccessResult(result)) return Entity;
                Entity = result.Value;
            }

            Notification("Salvo com sucesso!", Messages.NotificationMsg.NotificationType.None);

            return Entity;

        }
        catch (Exception ex)
        {
            Notification(ex.Message, Messages.NotificationMsg.NotificationType.None);
        }
        finally
        {
            Lock(false);
        }
        // Reached only when a save call throws; the error is notified and the unsaved entity
        // is returned.
        return Entity;
    }

    public List<string> ListaTipoBem { get; set; }
    public string TipoBem
    {
        get
        {
            return Entity.TipoBem.GetDescriptionFromEnum();
        }
        set
        {
            var tipo = value.GetEnumFromDescription<TipoBem>();
            var id = Entity.Id;
            if (tipo == Dominio.Enumerations.TipoBem.VEICULO)
            {
                // Changing the type replaces the entity with a new one keeping only type and Id, so a description
                // typed earlier is dropped; Placa then reads from a VeiculoDTO or yields null.
                Entity = new VeiculoDTO();
            }
            else
            {
                Entity = new BemDTO();
            }
            Entity.TipoBem = tipo;
            Entity.Id = id;
            RaisePropertyChanged("TipoBem");
            RaisePropertyChanged(nameof(Placa));
        }
    }

    public string Descricao
    {
        get
        {
            return Entity?.Descricao;
        }
        set
        {
            Entity.Descricao = value;
            RaisePropertyChanged("Descricao");
        }
    }

    public string Placa
    {
        get
        {
            return (Entity as VeiculoDTO)?.Placa;
        }
        set
        {
            (Entity as VeiculoDTO).Placa = value;
            RaisePropertyChanged(nameof(Placa));
        }
    }

}
