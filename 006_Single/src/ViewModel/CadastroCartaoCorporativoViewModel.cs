/*
 * Backs an edit form for a corporate card record: header fields (description, due and closing
 * days, administrator) plus a list of cards, each with a person, final digits and an expiry. Cards
 * are staged in the Itens collection, which is rebuilt from Entity.Itens whenever the entity is
 * set and copied back onto the entity just before the base save runs. Pessoa, Final and Validade
 * hold a draft card until AddItem appends it. Saved cards are flagged Cancelado rather than
 * removed, so Validate counts only rows that are active and not filler.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Extensions;
using Single.Helper;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Single.ViewModel;

public class CadastroCartaoCorporativoViewModel : CadastroBaseViewModel<CartaoCorporativoDTO>
{
    public CadastroCartaoCorporativoViewModel(ISessionService session) : base(session)
    {
        Administradoras = EnumExtensions.GetEnumListDescriptions<AdministradoraCartaoCorporativo>(typeof(AdministradoraCartaoCorporativo));

        AddItemCommand = new RelayCommand(AddItem);
        RemoveItemCommand = new RelayCommand<ItemCartaoCorporativoDTO>(RemoveItem);
        Itens = new ObservableCollection<ItemCartaoCorporativoDTO>();
        Itens.FillItems();
    }

    /// <summary>
    /// The base runs first, then a new collection is built from Entity.Itens, or left empty when
    /// the entity or its list is null. Assigning it through the Itens setter raises the change
    /// notice, so the view binds to the new list.
    /// </summary>
    protected override void SetEntity()
    {
        base.SetEntity();
        ObservableCollection<ItemCartaoCorporativoDTO> itens = new ObservableCollection<ItemCartaoCorporativoDTO>();
        foreach (var item in Entity?.Itens ?? new List<ItemCartaoCorporativoDTO>())
        {
            itens.Add(item);
        }
        Itens = itens;
        Itens.FillItems();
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

    public RelayCommand AddItemCommand { get; set; }
    public RelayCommand<ItemCartaoCorporativoDTO> RemoveItemCommand { get; set; }

    /// <summary>
    /// After the base clone, the staged cards are cleared, so the copy starts with no cards.
    /// </summary>
    protected override void Clone()
    {
        base.Clone();
        Itens?.Clear();
    }

    /// <summary>
    /// Does nothing without a person and a non-blank final. Only Pessoa and Final are reset
    /// afterwards, so the last Validade carries over to the next card.
    /// </summary>
    private void AddItem()
    {
        if (Pessoa == null || string.IsNullOrWhiteSpace(Final))
        {
            return;
        }
        Itens?.Add(new ItemCartaoCorporativoDTO()
        {
            Pessoa = Pessoa,
            Final = Final,
            Validade = Validade
        });
        Itens?.FillItems();

        Pessoa = null;
        Final = null;
    }

    private void RemoveItem(ItemCartaoCorporativoDTO itemCartao)
    {
        if(itemCartao == null)
        {
            return;
        }
        // A saved card is never removed from the list. After a yes/no confirmation it is flagged
        // Cancelado, and the default view is refreshed so the bindings re-read the flag. Saved
        // cards stay in Itens and go back to the server on save.
        if(itemCartao.IsNew == false)
        {
            if (DialogHelper.YesOrNo("Deseja realmente remover o cartão?"))
            {
                itemCartao.Cancelado = true;
                System.Windows.Data.CollectionViewSource.GetDefaultView(Itens).Refresh();
            }
            return;
        }
        // A card that was never saved is dropped from the list outright.
        Itens?.Remove(itemCartao);
        Itens?.FillItems();
    }

    /// <summary>
    /// Writes every non-filler row, cancelled ones included, onto Entity.Itens before the base
    /// save. For example, rows A (active), B (cancelled) and one filler send A and B. A null Itens
    /// sends an empty list.
    /// </summary>
    public override async Task<CartaoCorporativoDTO> Save()
    {
        Entity.Itens = Itens?.Where(x => x.Filler == false)?.ToList() ?? [];
        return await base.Save();
    }

    protected override bool Validate()
    {
        // Cancelled cards do not count: at least one active card is required, and a null list also
        // fails. Filler rows do not count either.
        if(Itens?.Any(x => !x.Cancelado && x.Filler == false) != true)
        {
            Notification("Adicione ao menos 1 cartão", Messages.NotificationMsg.NotificationType.None);
            return false;
        }
        return true;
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
    public int DiaVencimento
    {
        get
        {
            return Entity.DiaVencimento;
        }
        set
        {
            Entity.DiaVencimento = value;
            RaisePropertyChanged("DiaVencimento");
        }
    }
    public int DiaFechamento
    {
        get
        {
            return Entity.DiaFechamento;
        }
        set
        {
            Entity.DiaFechamento = value;
            RaisePropertyChanged("DiaFechamento");
        }
    }
    public AdministradoraDTO AdministradoraPessoa
    {
        get
        {
            return Entity.AdministradoraCartao;
        }
        set
        {
            Entity.AdministradoraCartao = value;
            RaisePropertyChanged("AdministradoraPessoa");
        }
    }

    private PessoaDTO pessoa;
    public PessoaDTO Pessoa
    {
        get
        {
            return pessoa;
        }
        set
        {
            pessoa = value;
            RaisePropertyChanged("Pessoa");
        }
    }

    private string final;
    public string Final
    {
        get
        {
            return final;
        }
        set
        {
            final = value;
            RaisePropertyChanged("Final");
        }
    }

    private DateTime? validade;
    public DateTime? Validade
    {
        get
        {
            return validade;
        }
        set
        {
            validade = value;
            RaisePropertyChanged("Validade");
        }
    }

    public List<string> Administradoras { get; set; }
    /// <summary>
    /// Converts between the description strings in Administradoras and the enum stored on the
    /// entity.
    /// </summary>
    public string Administradora
    {
        get
        {
            return Entity.Administradora.GetDescriptionFromEnum();
        }
        set
        {
            Entity.Administradora = value.GetEnumFromDescription<AdministradoraCartaoCorporativo>();
            RaisePropertyChanged("Administradora");
        }
    }

    private ObservableCollection<ItemCartaoCorporativoDTO> itens;
    /// <summary>
    /// The setter notifies the view because SetEntity replaces the collection instance instead of
    /// refilling it.
    /// </summary>
    public ObservableCollection<ItemCartaoCorporativoDTO> Itens
    {
        get
        {
            return itens;
        }
        set
        {
            itens = value;
            RaisePropertyChanged("Itens");
        }
    }
}
