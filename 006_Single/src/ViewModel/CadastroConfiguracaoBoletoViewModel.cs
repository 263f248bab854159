/*
 * Edits a bank slip configuration: the account and wallet, agreement, payment place, last number,
 * instructions, layout, document kind, Nosso Número length and a Pix flag, all bound straight to
 * Entity. The constructor builds the choice lists. Loaded sets the title and marks Inserting for a
 * new entity, and only in that case selects the first entry of each list as the default.
 * Enum-backed values are shown as their descriptions and converted back to enum values when set.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Single.Extensions;
using Single.Services;

namespace Single.ViewModel;

/// <summary>
/// ViewModel de cadastro de Configuracao de Boleto
/// </summary>
public class CadastroConfiguracaoBoletoViewModel : CadastroBaseViewModel<ConfiguracaoBoletoDTO>
{
    #region CONSTRUTORES

    /// <summary>
    /// Construtor inicializa
    /// </summary>
    public CadastroConfiguracaoBoletoViewModel(ISessionService session) : base(session)
    {
        ListaLayoutBoleto = EnumExtensions.GetEnumListDescriptions<Dominio.Enumerations.LayoutBoleto>(typeof(Dominio.Enumerations.LayoutBoleto));

        ListaEspecieDocumentoBoleto = EnumExtensions.GetEnumListDescriptions<Dominio.Enumerations.EspecieDocumentoBoleto>(typeof(Dominio.Enumerations.EspecieDocumentoBoleto));
        
        // These are the fixed lengths offered for Nosso Número; the first one, 8, becomes the
        // default for new records.
        ListaTamanhoNossoNumero = [8, 10, 11, 17];
    }
    #endregion

    #region MÉTODOS    

    protected override void Loaded()
    {
        SetTitle();

        // base.Loaded is not called, and Inserting is false when Entity is null.
        Inserting = Entity?.IsNew ?? false;

        // Defaults are applied only to new records, so an existing configuration keeps its saved
        // layout, kind and length.
        if (Inserting)
        {
            LayoutBoleto = ListaLayoutBoleto[0];
            EspecieDocumentoBoleto = ListaEspecieDocumentoBoleto[0];
            TamanhoNossoNumero = ListaTamanhoNossoNumero[0];
        }
    }

    protected override void SetTitle()
    {
        if (Entity?.IsNew ?? false)
            Title = "Novo Cadastro";
        else
            Title = Entity.Descricao;
    }
    #endregion

    #region PROPRIEDADES

    public string Descricao
    {
        get => Entity.Descricao;
        set
        {
            Entity.Descricao = value;
            RaisePropertyChanged(nameof(Descricao));
        }
    }

    public ContaBancariaDTO ContaBancaria
    {
        get => Entity.ContaBancaria;
        set
        {
            Entity.ContaBancaria = value;
            RaisePropertyChanged(nameof(ContaBancaria));
        }
    }

    public CarteiraBancariaDTO CarteiraBancaria
    {
        get => Entity.CarteiraBancaria;
        set
        {
            Entity.CarteiraBancaria = value;
            RaisePropertyChanged(nameof(CarteiraBancaria));
        }
    }

    public string Convenio
    {
        get => Entity.Convenio;
        set
        {
            Entity.Convenio = value;
            RaisePropertyChanged(nameof(Convenio));
        }
    }

    public string LocalPagamento
    {
        get => Entity.LocalPagamento;
        set
        {
            Entity.LocalPagamento = value;
            RaisePropertyChanged(nameof(LocalPagamento));
        }
    }

    public string UltimoNumero
    {
        // The number is shown as text: 42 appears as "42", and entering "0042" stores 42.
        get => $"{Entity.UltimoNumero}";
        set
        {
            // int.Parse throws FormatException on empty or non-numeric text and OverflowException
            // outside the int range; in that case the entity is left unchanged.
            Entity.UltimoNumero = int.Parse(value);
            RaisePropertyChanged(nameof(UltimoNumero));
        }
    }

    public string Instrucoes
    {
        get => Entity.Instrucoes;
        set
        {
            Entity.Instrucoes = value;
            RaisePropertyChanged(nameof(Instrucoes));
        }
    }

    public List<string> ListaLayoutBoleto { get; set; }
    public string LayoutBoleto
    {
        // The getter turns the entity's enum into its description and the setter turns it back, so
        // the selection works with the strings in ListaLayoutBoleto.
        get => Entity.LayoutBoleto.GetDescriptionFromEnum();
        set
        {
            Entity.LayoutBoleto = value.GetEnumFromDescription<Dominio.Enumerations.LayoutBoleto>();
            RaisePropertyChanged(nameof(LayoutBoleto));
        }
    }

    public List<string> ListaEspecieDocumentoBoleto { get; set; }
    public string EspecieDocumentoBoleto
    {
        get => Entity.EspecieDocumentoBoleto.GetDescriptionFromEnum();
        set
        {
            Entity.EspecieDocumentoBoleto = value.GetEnumFromDescription<Dominio.Enumerations.EspecieDocumentoBoleto>();
            RaisePropertyChanged(nameof(EspecieDocumentoBoleto));
        }
    }

    public List<int> ListaTamanhoNossoNumero { get; set; }
    public int TamanhoNossoNumero
    {
        get => Entity.TamanhoNossoNumero;
        set
        {
            // Any int is written to the entity; nothing here checks it against
            // ListaTamanhoNossoNumero.
            Entity.TamanhoNossoNumero = value;            
            RaisePropertyChanged(nameof(TamanhoNossoNumero));
        }
    }

    public bool AdicionaPix
    {
        get => Entity.AdicionaPix;
        set
        {
            Entity.AdicionaPix = value;
            RaisePropertyChanged(nameof(AdicionaPix));
        }
    }
    #endregion

}
