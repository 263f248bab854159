/*
 * Provides a search filter for titles: it loads its bindable properties from a SearchTituloInfo
 * and turns the user's choices back into a new one. SetSearchInfo awaits API lookups that resolve
 * the nature, person and asset ids into DTOs. It loads client groups only when ShowGrupoCliente is
 * already on, so that flag has to be set before the call. Several setters update each other: the
 * boleto options exclude one another, Vencidos clears the date ranges, and choosing a nature can
 * change the type. GetSearchInfo folds the boleto checkboxes into one nullable value. The Hide and
 * Show flags change element visibility directly.
 */
using System.Collections.ObjectModel;
using Single.Extensions;
using ApiClient;
using Dominio.Enumerations;
using Dominio.Results;
using Dominio.Info;
using Dominio.DTO;

namespace Single.Controls;

public partial class SearchTitulo : SearchInfoControl
{
    private NaturezaTituloDTO naturezaTitulo;
    private TipoTitulo? tipoTitulo;
    private PessoaDTO emitenteDestinatario;
    private DateTime? dataVencimentoInicio;
    private DateTime? dataVencimentoFinal;
    private DateTime? dataEmissaoInicio;
    private DateTime? dataEmissaoFinal;
    private DateTime? dataPagamentoInicio;
    private DateTime? dataPagamentoFinal;
    private decimal? valorMinimo;
    private decimal? valorMaximo;
    /// <summary>
    /// The title code is kept as a number, and CodigoTitulo converts it to and from text.
    /// </summary>
    private int? codigoTitulo;
    private BemDTO bem;
    private bool cancelados;
    private bool vencidos;
    /// <summary>
    /// The three boleto flags act as one three-way choice: all, with, or without. Their setters
    /// keep at most one of them on.
    /// </summary>
    private bool todosBoleto;
    private bool comBoleto;
    private bool semBoleto;
    private bool semRemessa;
    private bool? baixados;
    private ObservableCollection<string> gruposCliente;
    private string grupoCliente;
    private bool hideCancelados;
    private bool hideDataPagamento;
    private bool hideTipoTitulo;
    private bool showBoleto;
    private bool showGrupoCliente;
    private bool baixadosNotNull;
    private bool hideBem;
    private bool disableEmitenteDestinatario;

    public SearchTitulo()
    {
        InitializeComponent();

        // The empty first entry lets the user choose no type; the TipoTitulo setter maps blank
        // text to null.
        ListaTipoTitulo = EnumExtensions.GetEnumListDescriptions<TipoTitulo>(typeof(TipoTitulo));
        ListaTipoTitulo.Insert(0, string.Empty);
    }

    public override async void SetSearchInfo(ISearchInfo searchInfo)
    {
        base.SetSearchInfo(searchInfo);

        if (searchInfo is not SearchTituloInfo tituloInfo)
        {
            return;
        }

        // The nature is set before the type on purpose. Its setter may replace the type with the
        // nature's own, and the assignment from tituloInfo below then overrides it.
        if(tituloInfo.IdNaturezaTitulo != null)
        {
            Result<NaturezaTituloDTO> naturezaTitulo = await ApiHandler.NaturezaTituloController().Get((Guid)tituloInfo.IdNaturezaTitulo);

            NaturezaTitulo = naturezaTitulo.Value;
        }

        DataVencimentoInicio = tituloInfo.DataVencimentoInicio;
        DataVencimentoFinal = tituloInfo.DataVencimentoFinal;
        DataEmissaoInicio = tituloInfo.DataEmissaoInicio;
        DataEmissaoFinal = tituloInfo.DataEmissaoFinal;
        DataPagamentoInicio = tituloInfo.DataPagamentoInicio;
        DataPagamentoFinal = tituloInfo.DataPagamentoFinal;
        TipoTitulo = tituloInfo.TipoTitulo?.GetDescriptionFromEnum();
        // Only the backing field is written here, so the CodigoTitulo change is raised at the end
        // of the method.
        codigoTitulo = tituloInfo.CodigoTitulo;
        Cancelados = tituloInfo.Cancelados ?? false;
        // Baixados in this control maps to Faturados in the search info, both here and in
        // GetSearchInfo.
        Baixados = tituloInfo.Faturados;

        if(tituloInfo.IdPessoa != null)
        {
            Result<PessoaDTO> pessoa = await ApiHandler.PessoasController().Get((Guid)tituloInfo.IdPessoa);

            EmitenteDestinatario = pessoa.Value;
        }

        ValorMinimo = tituloInfo.ValorMinimo;
        ValorMaximo = tituloInfo.ValorMaximo;

        if(tituloInfo.IdBem != null)
        {
            Result<BemDTO> bem = await ApiHandler.BemController().Get((Guid)tituloInfo.IdBem);

            Bem = bem.Value;
        }

        // When the flag is off, the group list is not loaded and the saved group from the search
        // info is dropped.
        if(ShowGrupoCliente)
        {
            Result<List<string>> grupos = await ApiHandler.ClientesController().GetGrupos();

            // A null group list becomes empty, and the empty first entry stands for "any group".
            GruposCliente = new ObservableCollection<string>(grupos.Value ?? new());
            GruposCliente.Insert(0, "");

            if (!string.IsNullOrWhiteSpace(tituloInfo.GrupoCliente))
            {
                GrupoCliente = tituloInfo.GrupoCliente;
            }
        }

        RaisePropertyChanged("CodigoTitulo");
    }


    public override ISearchInfo GetSearchInfo()
    {
        // Folds the checkboxes into one value. Neither checked gives null, which means no boleto
        // filter; ComBoleto gives true, and SemBoleto gives false. Because SemBoleto is tested
        // second, it wins if both are on.
        bool? comBoleto = null;

        if (ComBoleto)
        {
            comBoleto = true;
        }

        if (SemBoleto)
        {
            comBoleto = false;
        }
        
        return new SearchTituloInfo
        {
            DataEmissaoFinal = DataEmissaoFinal,
            DataEmissaoInicio = DataEmissaoInicio,
            DataVencimentoFinal = DataVencimentoFinal,
            DataVencimentoInicio = DataVencimentoInicio,
            DataPagamentoInicio = DataPagamentoInicio,
            DataPagamentoFinal = DataPagamentoFinal,
            IdPessoa = EmitenteDestinatario?.PessoaId == Guid.Empty ? EmitenteDestinatario?.Id : EmitenteDestinatario?.PessoaId,
            Pessoa = EmitenteDestinatario?.ToStr,
            IdBem = Bem?.Id,
            IdNaturezaTitulo = NaturezaTitulo?.Id,
            NaturezaTitulo = NaturezaTitulo?.ToStr,
            ValorMinimo = ValorMinimo,
            ValorMaximo = ValorMaximo,
            TipoTitulo = tipoTitulo,
            CodigoTitulo = codigoTitulo,
            Cancelados = Cancelados,
            Vencidos = Vencidos,
            ComBoleto = comBoleto,
            SemRemessa = SemRemessa,
            Faturados = Baixados,
            GrupoCliente = GrupoCliente
        };
    }

    public NaturezaTituloDTO NaturezaTitulo
    {
        get => naturezaTitulo;
        set
        {
            naturezaTitulo = value;

            RaisePropertyChanged("NaturezaTitulo");

            // The type follows the chosen nature only when a type is already selected, so a blank
            // type stays blank. A nature with no type clears a type that was selected.
            if(value != null && tipoTitulo != null)
            {
                TipoTitulo = value.TipoTitulo?.GetDescriptionFromEnum();
            }
            
        }
    }

    public List<string> ListaTipoTitulo { get; set; }

    public string TipoTitulo
    {
        // The view works with enum descriptions; blank text clears the type, and other text is
        // turned back into the enum by its description.
        get => tipoTitulo?.GetDescriptionFromEnum();
        set
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                tipoTitulo = null;
            }
            else
            {
                tipoTitulo = value.GetEnumFromDescription<TipoTitulo>();
            }

            RaisePropertyChanged("TipoTitulo");
        }
    }

    public PessoaDTO EmitenteDestinatario
    {
        get => emitenteDestinatario;
        set
        {
            emitenteDestinatario = value;

            RaisePropertyChanged("EmitenteDestinatario");
        }
    }

    public DateTime? DataVencimentoInicio
    {
        get => dataVencimentoInicio;
        set
        {
            dataVencimentoInicio = value;

            RaisePropertyChanged("DataVencimentoInicio");
        }
    }

    public DateTime? DataVencimentoFinal
    {
        get => dataVencimentoFinal;
        set
        {
            dataVencimentoFinal = value;

            RaisePropertyChanged("DataVencimentoFinal");
        }
    }

    public DateTime? DataEmissaoInicio
    {
        get => dataEmissaoInicio;
        set
        {
            dataEmissaoInicio = value;

            RaisePropertyChanged("DataEmissaoInicio");
        }
    }

    public DateTime? DataEmissaoFinal
    {
        get => dataEmissaoFinal;
        set
        {
            dataEmissaoFinal = value;

            RaisePropertyChanged("DataEmissaoFinal");
        }
    }

    public DateTime? DataPagamentoInicio
    {
        get => dataPagamentoInicio;
        set
        {
            dataPagamentoInicio = value;

            RaisePropertyChanged("DataPagamentoInicio");
        }
    }

    public DateTime? DataPagamentoFinal
    {
        get => dataPagamentoFinal;
        set
        {
            dataPagamentoFinal = value;

            RaisePropertyChanged("DataPagamentoFinal");
        }
    }

    public decimal? ValorMinimo
    {
        get => valorMinimo;
        set
        {
            valorMinimo = value;

            RaisePropertyChanged("ValorMinimo");
        }
    }

    public decimal? ValorMaximo
    {
        get => valorMaximo;
        set
        {
            valorMaximo = value;

            RaisePropertyChanged("ValorMaximo");
        }
    }

    public string CodigoTitulo
    {
        // Code as text for the view: null shows as an empty string, and 15 shows as "15".
        get
        {
            if (codigoTitulo != null)
            {
                return $"{codigoTitulo}";
            }

            return string.Empty;
        }

        set
        {
            // Blank input clears the code. Any other text must be a whole number that fits in an
            // int, because int.Parse throws otherwise.
            if (!string.IsNullOrWhiteSpace(value))
            {
                codigoTitulo = int.Parse(value);
            }
            else
            {
                codigoTitulo = null;
            }

            RaisePropertyChanged("CodigoTitulo");
        }
    }

    public BemDTO Bem
    {
        get => bem;
        set
        {
            bem = value;

            RaisePropertyChanged("Bem");
        }
    }

    public bool Cancelados
    {
        get => cancelados;
        set
        {
            cancelados = value;

            RaisePropertyChanged("Cancelados");
        }
    }

    public bool Vencidos
    {
        get => vencidos;
        set
        {
            // Setting this either way clears the payment and due date ranges and unchecks
            // Cancelados, so this filter is not mixed with those ranges.
            vencidos = value;

            DataPagamentoFinal = null;
            DataPagamentoInicio = null;
            DataVencimentoFinal = null;
            DataVencimentoInicio = null;

            Cancelados = false;

            RaisePropertyChanged("Vencidos");
        }
    }

    public bool TodosBoleto
    {
        get => todosBoleto;
        set
        {
            todosBoleto = value;

            if (value)
            {
                ComBoleto = false;
                SemBoleto = false;
            }

            RaisePropertyChanged("TodosBoleto");
        }
    }

    public bool ComBoleto
    {
        get => comBoleto;
        set
        {
            comBoleto = value;

            if (value)
            {
                SemBoleto = false;
                TodosBoleto = false;
            }

            SemRemessa = false;

            RaisePropertyChanged("ComBoleto");
        }
    }

    public bool SemBoleto
    {
        get => semBoleto;
        set
        {
            semBoleto = value;

            if (value)
            {
                ComBoleto = false;
                TodosBoleto = false;
            }

            RaisePropertyChanged("SemBoleto");
        }
    }

    public bool SemRemessa
    {
        get => semRemessa;
        set
        {
            semRemessa = value;

            RaisePropertyChanged("SemRemessa");
        }
    }

    public bool? Baixados
    {
        get => baixados;
        set
        {
            baixados = value;

            RaisePropertyChanged("Baixados");
        }
    }

    public ObservableCollection<string> GruposCliente
    {
        get => gruposCliente;
        set
        {
            gruposCliente = value;

            RaisePropertyChanged("GruposCliente");
        }
    }

    public string GrupoCliente
    {
        get => grupoCliente;
        set
        {
            grupoCliente = value;

            RaisePropertyChanged("GrupoCliente");
        }
    }

    public bool HideCancelados
    {
        get => hideCancelados;
        set
        {
            hideCancelados = value;

            // The Hide and Show flags only act when set to true. Setting one back to false leaves
            // the element's visibility as it was.
            if (value)
            {
                cbCancelados.Visibility = System.Windows.Visibility.Hidden;
            }
        }
    }

    public bool HideDataPagamento
    {
        get => hideDataPagamento;
        set
        {
            hideDataPagamento = value;

            if (value)
            {
                stackDataPagamento.Visibility = System.Windows.Visibility.Hidden;
            }
        }
    }

    public bool HideTipoTitulo
    {
        get => hideTipoTitulo;
        set
        {
            hideTipoTitulo = value;

            if (value)
            {
                stackTipoTitulo.Visibility = System.Windows.Visibility.Hidden;
            }
        }
    }

    public bool ShowBoleto
    {
        get => showBoleto;
        set
        {
            showBoleto = value;

            if (value)
            {
                stackBoleto.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }

    public bool ShowGrupoCliente
    {
        get => showGrupoCliente;
        set
        {
            showGrupoCliente = value;

            if (value)
            {
                stackGrupoCliente.Visibility = System.Windows.Visibility.Visible;
            }

            // Unlike the other visibility flags, this one raises a notification, and SetSearchInfo
            // reads it to decide whether to load the groups.
            RaisePropertyChanged("ShowGrupoCliente");
        }
    }

    public bool BaixadosNotNull
    {
        get => baixadosNotNull;
        set
        {
            baixadosNotNull = value;

            // Turns off the third (null) state of the Baixados checkbox. Baixados itself is not
            // changed, so a null value already loaded stays null.
            if (value)
            {
                cbBaixados.IsThreeState = false;
            }

            RaisePropertyChanged("BaixadosNotNull");
        }
    }

    public bool HideBem
    {
        get => hideBem;
        set
        {
            hideBem = value;

            if (value)
            {
                stackBem.Visibility = System.Windows.Visibility.Hidden;
            }
        }
    }

    public bool DisableEmitenteDestinatario
    {
        get => disableEmitenteDestinatario;
        set
        {
            disableEmitenteDestinatario = value;

            RaisePropertyChanged("DisableEmitenteDestinatario");
        }
    }
}
