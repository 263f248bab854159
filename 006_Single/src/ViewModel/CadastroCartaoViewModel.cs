/*
 * Edits a card record whose installment plans are kept in a separate observable list, Itens,
 * rather than read straight from the entity. SetEntity copies the entity's items into that list
 * sorted by installment count, or seeds a default nature and brand for a new record. AddItem and
 * RemoveItem edit the list using form values held in private fields (condition, installments,
 * settlement term and fee). Save writes back only non-filler rows before delegating to the base
 * class. Clone clears item Ids after the base clone, and Validate requires an Administradora and
 * at least one non-filler item.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using Single.Validations;
using System.Collections.ObjectModel;

namespace Single.ViewModel;

/// <summary>
/// ViewModel de cadastro de Cartoes
/// </summary>
public class CadastroCartaoViewModel : CadastroBaseViewModel<CartaoDTO>
{
    #region ATRIBUTOS
    private ObservableCollection<ItemCartaoDTO> itens;

    /// <summary>
    /// These values are held in fields, not on Entity: they act as a template for the rows AddItem
    /// creates and are not saved themselves.
    /// </summary>
    private CondicaoPagamento condicaoPagamento;

    private int quantidadeParcelas;

    private int prazoLiquidacao;

    private decimal taxaAdministradora;
    #endregion

    #region CONSTRUTORES

    /// <summary>
    /// Construtor inicializa
    /// </summary>
    public CadastroCartaoViewModel(ISessionService session) : base(session)
    {
        ListaBandeira = EnumExtensions.GetEnumListDescriptions<BandeiraCartao>(typeof(BandeiraCartao));
        ListaNatureza = EnumExtensions.GetEnumListDescriptions<NaturezaCartao>(typeof(NaturezaCartao));
        // The three lists hold enum descriptions; the string properties below convert between a
        // description and its enum value.
        ListaCondicao = EnumExtensions.GetEnumListDescriptions<CondicaoPagamento>(typeof(CondicaoPagamento));

        AddItemCommand = new RelayCommand(AddItem);
        RemoveItemCommand = new RelayCommand<ItemCartaoDTO>(RemoveItem);

        // Goes through the property setter, so if the first description is AVista,
        // QuantidadeParcelas is also set to 1.
        CondicaoPagamento = ListaCondicao.FirstOrDefault();
        Itens = [];
    }
    #endregion

    #region MÉTODOS  

    protected override void SetEntity()
    {
        // With no entity, Itens is left as it was.
        if (Entity is null) return;

        Itens = [];
        if (!Entity.IsNew)
        {
            ObservableCollection<ItemCartaoDTO> list = [];

            // Sorted ascending by installment count, so items for 3, 1 and 6 installments are
            // shown as 1, 3, 6; a null Itens on the entity gives an empty list.
            foreach (var itemCartao in Entity.Itens?.OrderBy(x => x.QuantidadeParcelas).ToList() ?? [])            
                list.Add(itemCartao);
            
            Itens = list;
        }
        else
        {
            // Only new records get defaults, the first nature and brand in the lists; a nature of
            // Debito also forces the condition to AVista and the installments to 1.
            NaturezaCartao = ListaNatureza?.FirstOrDefault();
            BandeiraCartao = ListaBandeira?.FirstOrDefault();
        }

        Itens.FillItems(5);

        // Called last, so the base runs after Itens has been rebuilt for this entity.
        base.SetEntity();
    }

    /// <summary>
    /// Limpa o objeto de Entity.Id para evitar Updates nos registros
    /// </summary>
    protected override void Clone()
    {
        base.Clone();

        // Efetua a separação dos itens para Update e Insert
        foreach (var item in Itens ?? [])
            item.Id = Guid.Empty;
    }

    protected override void SetTitle()
    {
        if (Entity?.IsNew ?? false)
            Title = "Novo Cadastro";
        else
            Title = Entity?.Descricao;
    }

    #endregion

    #region COMANDOS

    public RelayCommand AddItemCommand { get; set; }

    public RelayCommand<ItemCartaoDTO> RemoveItemCommand { get; set; }

    private void AddItem()
    {
        // ordem is the highest installment count already listed, and new rows continue from there.
        // Example: with rows for 1 to 3 and QuantidadeParcelas 6, rows 4, 5 and 6 are added, each
        // copying the current condition, term and fee; if QuantidadeParcelas is 3 or less, nothing
        // is added.
        var ordem = Itens?.Max(x => x.QuantidadeParcelas) ?? 1;

        if ((QuantidadeParcelas - ordem) > 0)
        {
            for (var i = ordem + 1; i <= QuantidadeParcelas; i++)
            {
                Itens?.Add(new ItemCartaoDTO
                {
                    CondicaoPagamento = condicaoPagamento,
                    PrazoLiquidacao = PrazoLiquidacao,
                    QuantidadeParcelas = i,
                    Taxa = TaxaAdministradora
                });
            }
        }

        Itens?.FillItems(5);
    }

    private async void RemoveItem(ItemCartaoDTO itemCartao)
    {
        if (itemCartao is null) return;

        // Rows that are already stored need confirmation and a controller removal before they
        // leave the list, and declining keeps the row; new rows are simply dropped.
        if (!itemCartao.IsNew)
        {
            if (!DialogHelper.YesOrNo("Deseja realmente remover este item?")) return;

            await (_controller as CartaoController).RemoveItem(itemCartao.Id);
        }

        Itens?.Remove(itemCartao);

        Itens?.FillItems(5);
    }

    #endregion

    #region SAVE / VALIDATE / NOTIFICATION

    protected override bool Validate()
    {
        // Limpa as mensagens de erro
        _validationErrors.Clear();

        // Checks stop at the first failure, so at most one error is recorded per call.
        if (Administradora is null)
        {
            _validationErrors.Add(nameof(Administradora), $"{nameof(Administradora)} é obrigatório");
            Notification("Selecione uma Administradora", NotificationMsg.NotificationType.Error);
            return false;
        }

        // Filler rows do not count, so a list holding only fillers fails here.
        if (Itens?.Where(x => !x.Filler).Count() == 0)
        {
            _validationErrors.Add(nameof(Itens), $"Adicione ao menos um item");
            Notification("Adicione ao menos um item", NotificationMsg.NotificationType.Error);
            return false;
        }

        // Recupera os erros do contexto
        RaisePropertyChanged();

        return _validationErrors.Count == 0;
    }

    public override Task<CartaoDTO> Save()
    {
        // Filler rows are stripped so that only real items reach the entity before the base save.
        Entity.Itens = Itens?.Where(x => !x.Filler).ToList() ?? [];

        return base.Save();
    }

    #endregion

    #region PROPRIEDADES

    /// <summary>
    /// Administradora
    /// </summary>
    public AdministradoraDTO Administradora
    {
        // The getter tolerates a null Entity; the setter does not.
        get => Entity?.Administradora;
        set
        {
            Entity.Administradora = value;
            RaisePropertyChanged(nameof(Administradora));
        }
    }

    public ObservableCollection<ItemCartaoDTO> Itens
    {
        get => itens;
        set
        {
            itens = value;
            RaisePropertyChanged(nameof(Itens));
        }
    }

    public List<string> ListaNatureza { get; set; }
    public string NaturezaCartao
    {
        get => Entity.NaturezaCartao?.GetDescriptionFromEnum();
        set
        {
            Entity.NaturezaCartao = value.GetEnumFromDescription<NaturezaCartao>();

            // Debito forces the condition to AVista, and that setter in turn sets
            // QuantidadeParcelas to 1.
            if (Entity.NaturezaCartao == Dominio.Enumerations.NaturezaCartao.Debito)
                CondicaoPagamento = Dominio.Enumerations.CondicaoPagamento.AVista.GetDescriptionFromEnum();

            RaisePropertyChanged(nameof(NaturezaCartao));
        }
    }

    public List<string> ListaBandeira { get; set; }
    public string BandeiraCartao
    {
        get => Entity.BandeiraCartao?.GetDescriptionFromEnum();
        set
        {
            Entity.BandeiraCartao = value.GetEnumFromDescription<BandeiraCartao>();

            RaisePropertyChanged(nameof(BandeiraCartao));
        }
    }

    public List<string> ListaCondicao { get; set; }
    public string CondicaoPagamento
    {
        // Reads the field, not Entity, so the value shown is the template condition for new rows.
        get => condicaoPagamento.GetDescriptionFromEnum();
        set
        {
            condicaoPagamento = value.GetEnumFromDescription<CondicaoPagamento>();

            // AVista always means a single installment; other conditions keep the current count.
            if(condicaoPagamento == Dominio.Enumerations.CondicaoPagamento.AVista)
                QuantidadeParcelas = 1;

            RaisePropertyChanged(nameof(CondicaoPagamento));
        }
    }

    public int QuantidadeParcelas
    {
        get => quantidadeParcelas;
        set
        {
            quantidadeParcelas = value;
            RaisePropertyChanged(nameof(QuantidadeParcelas));
        }
    }

    public int PrazoLiquidacao
    {
        get => prazoLiquidacao;
        set
        {
            prazoLiquidacao = value;
            RaisePropertyChanged(nameof(PrazoLiquidacao));
        }
    }

    public decimal TaxaAdministradora
    {
        get => taxaAdministradora;
        set
        {
            taxaAdministradora = value;
            RaisePropertyChanged(nameof(TaxaAdministradora));
        }
    }
    #endregion
}
