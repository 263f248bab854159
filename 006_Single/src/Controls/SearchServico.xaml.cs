/*
 * Provides a search filter for services and their NFS-e records: it fills its bindable properties
 * from a search-info object and builds a new one from the user's choices. SetSearchInfo copies
 * plain values first, then awaits API lookups that turn stored ids into DTOs and loads the list of
 * client groups. GetSearchInfo reads those DTOs back as ids, and the Nfse flag decides whether it
 * returns a SearchNfseInfo, which carries the status, or a SearchServicoInfo. Each setter raises a
 * change notification so the XAML view stays current; the Hide and Nfse flags change control
 * visibility directly instead.
 */
using ApiClient;
using System.Collections.ObjectModel;
using Single.Extensions;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.DTO;
using Dominio.Results;

namespace Single.Controls;

public partial class SearchServico : SearchInfoControl
{
    private NaturezaServicoDTO naturezaServico;
    private ObservableCollection<string> gruposCliente;
    private string grupoCliente;
    private ClienteDTO cliente;
    private FuncionarioDTO funcionario;
    private ProdutoDTO produto;
    private SearchProdutoInfo produtoSearchInfo;
    private bool cancelados;
    /// <summary>
    /// The code is kept as a number; the Codigo property turns it into the text the view edits and
    /// parses it back.
    /// </summary>
    private long? codigo;
    private DateTime? dataInicio;
    private DateTime? dataFinal;
    private bool filtraReferenciados;
    private bool? referenciados;
    /// <summary>
    /// The chosen status as an enum value; the string StatusNfse property exposes its description,
    /// and GetSearchInfo reads this field directly.
    /// </summary>
    private StatusNfse? statusNfse;
    private bool hideCancelados;
    private bool nfse;
    private bool disableFuncionario;
    private bool disableCliente;
    private bool disableProduto;

    public SearchServico()
    {
        InitializeComponent();

        // Created once per control with Servico set, and exposed with change notification so the
        // view can bind to it.
        ProdutoSearchInfo = new SearchProdutoInfo
        {
            Servico = true
        };
    }

    public override async void SetSearchInfo(ISearchInfo searchInfo)
    {
        base.SetSearchInfo(searchInfo);

        // Any other kind of search info is left to the base class alone, and none of this
        // control's fields change.
        if (searchInfo is not SearchServicoInfo servicoInfo)
        {
            return;
        }

        // A missing Cancelados value is treated as unchecked.
        Cancelados = servicoInfo.Cancelados ?? false;
        // Only the backing field is written here, so the Codigo change notification is raised at
        // the end of the method.
        codigo = servicoInfo.Codigo;
        DataInicio = servicoInfo.DataInicio;
        DataFinal = servicoInfo.DataFinal;
        // FiltraReferenciados must come before Referenciados because its setter overwrites
        // Referenciados. With Referenciados = false, FiltraReferenciados becomes true and sets
        // Referenciados to true, and the next line restores false.
        FiltraReferenciados = servicoInfo.Referenciados != null;
        Referenciados = servicoInfo.Referenciados;

        // The empty first entry stands for "no status"; the StatusNfse setter maps blank text to
        // null.
        ListaStatus = EnumExtensions.GetEnumListDescriptions<StatusNfse>(typeof(StatusNfse));
        ListaStatus.Insert(0, string.Empty);

        // At this first await control goes back to the caller, so the lookups and properties below
        // are filled in later.
        Result<List<string>> grupos = await ApiHandler.ClientesController().GetGrupos();

        // grupos.Value goes into the collection, or an empty list when there is none. The empty
        // first entry is the "any group" choice and is inserted after the list is replaced.
        GruposCliente = new ObservableCollection<string>(grupos.Value ?? new List<string>());
        GruposCliente.Insert(0, "");

        // Each lookup runs only when its id is present; otherwise the matching property keeps
        // whatever value it already had.
        if(servicoInfo.IdNaturezaServico != null)
        {
            Result<NaturezaServicoDTO> ns = await ApiHandler.NaturezaServicoController().Get((Guid)servicoInfo.IdNaturezaServico);

            NaturezaServico = ns.Value;
        }

        if(servicoInfo.IdCliente != null)
        {
            Result<ClienteDTO> cliente = await ApiHandler.ClientesController().Get((Guid)servicoInfo.IdCliente);

            Cliente = cliente.Value;
        }
        
        if(servicoInfo.IdFuncionario != null)
        {
            Result<FuncionarioDTO> funcionario = await ApiHandler.FuncionariosController().Get((Guid)servicoInfo.IdFuncionario);

            Funcionario = funcionario.Value;
        }

        if(servicoInfo.IdProduto != null)
        {
            Result<ProdutoDTO> produto = await ApiHandler.ProdutosController().Get((Guid)servicoInfo.IdProduto);

            Produto = produto.Value;
        }

        // A blank group in the search info leaves the current selection untouched.
        if (!string.IsNullOrWhiteSpace(servicoInfo.GrupoCliente))
        {
            GrupoCliente = servicoInfo.GrupoCliente;
        }

        // This notifies the view that codigo, which was set through the field, has changed.
        RaisePropertyChanged("Codigo");
    }

    public override ISearchInfo GetSearchInfo()
    {
        // Both branches copy the same filters. Only the NFS-e variant adds the status, and it
        // takes the enum field, not the description string.
        if(Nfse)
        {
            return new SearchNfseInfo
            {
                Cancelados = Cancelados,
                Codigo = codigo,
                IdCliente = Cliente?.Id,
                IdNaturezaServico = NaturezaServico?.Id,
                IdFuncionario = Funcionario?.Id,
                IdProduto = Produto?.Id,
                DataInicio = DataInicio,
                DataFinal = DataFinal,
                Referenciados = Referenciados,
                GrupoCliente = GrupoCliente,
                StatusNfse = statusNfse
            };
        }
        else
        {
            return new SearchServicoInfo
            {
                Cancelados = Cancelados,
                Codigo = codigo,
                IdCliente = Cliente?.Id,
                IdNaturezaServico = NaturezaServico?.Id,
                IdProduto = Produto?.Id,
                IdFuncionario = Funcionario?.Id,
                DataInicio = DataInicio,
                DataFinal = DataFinal,
                Referenciados = Referenciados,
                GrupoCliente = GrupoCliente
            };
        }
    }

    public NaturezaServicoDTO NaturezaServico
    {
        get => naturezaServico;
        set
        {
            naturezaServico = value;

            RaisePropertyChanged("NaturezaServico");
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

    public ClienteDTO Cliente
    {
        get => cliente;
        set
        {
            cliente = value;

            RaisePropertyChanged("Cliente");
        }
    }

    public FuncionarioDTO Funcionario
    {
        get => funcionario;
        set
        {
            funcionario = value;

            RaisePropertyChanged("Funcionario");
        }
    }

    public ProdutoDTO Produto
    {
        get => produto;
        set
        {
            produto = value;

            RaisePropertyChanged("Produto");
        }
    }

    public SearchProdutoInfo ProdutoSearchInfo
    {
        get => produtoSearchInfo;
        set
        {
            produtoSearchInfo = value;

            RaisePropertyChanged("ProdutoSearchInfo");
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

    /// <summary>
    /// Code as text for the view: null shows as an empty string, and 42 shows as "42".
    /// </summary>
    public string Codigo
    {
        get
        {
            if (codigo != null)
            {
                return $"{codigo}";
            }

            return string.Empty;
        }

        set
        {
            // Blank or whitespace input clears the filter. Any other text must be a whole number
            // that fits in a long, because long.Parse throws otherwise.
            if (!string.IsNullOrWhiteSpace(value))
            {
                codigo = long.Parse(value);
            }
            else
            {
                codigo = null;
            }

            RaisePropertyChanged("Codigo");
        }
    }

    public DateTime? DataInicio
    {
        get => dataInicio;
        set
        {
            dataInicio = value;

            RaisePropertyChanged("DataInicio");
        }
    }

    public DateTime? DataFinal
    {
        get => dataFinal;
        set
        {
            dataFinal = value;

            RaisePropertyChanged("DataFinal");
        }
    }

    public bool FiltraReferenciados
    {
        get => filtraReferenciados;
        set
        {
            filtraReferenciados = value;

            // Switching the filter on starts it at true, which means referenced only. Switching it
            // off sets Referenciados to null, so the filter is dropped from the search.
            if (!value)
            {
                Referenciados = null;
            }
            else
            {
                Referenciados = true;
            }

            RaisePropertyChanged("FiltraReferenciados");
        }
    }

    public bool? Referenciados
    {
        get => referenciados;
        set
        {
            referenciados = value;

            RaisePropertyChanged("Referenciados");
        }
    }

    public List<string> ListaStatus { get; set; }

    /// <summary>
    /// The view works with enum descriptions; blank text clears the status, and other text is
    /// turned back into the enum by its description.
    /// </summary>
    public string StatusNfse
    {
        get => statusNfse?.GetDescriptionFromEnum();
        set
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                statusNfse = null;
            }
            else
            {
                statusNfse = value.GetEnumFromDescription<StatusNfse>();
            }

            RaisePropertyChanged("StatusNfse");
        }
    }

    public bool HideCancelados
    {
        get => hideCancelados;
        set
        {
            hideCancelados = value;

            // The change only ever hides the checkbox; setting the flag to false leaves its
            // visibility as it was.
            if (value)
            {
                cbCancelados.Visibility = System.Windows.Visibility.Hidden;
            }
        }
    }

    public bool Nfse
    {
        get => nfse;
        set
        {
            nfse = value;

            // Turning this on swaps the referenced-items filter for the NFS-e status panel and
            // makes GetSearchInfo return a SearchNfseInfo.
            if (value)
            {
                wrapReferenciados.Visibility = System.Windows.Visibility.Hidden;
                stackStatusNfse.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }

    public bool DisableFuncionario
    {
        get => disableFuncionario;
        set
        {
            disableFuncionario = value;

            RaisePropertyChanged("DisableFuncionario");
        }
    }

    public bool DisableCliente
    {
        get => disableCliente;
        set
        {
            disableCliente = value;

            RaisePropertyChanged("DisableCliente");
        }
    }

    public bool DisableProduto
    {
        get => disableProduto;
        set
        {
            disableProduto = value;

            RaisePropertyChanged("DisableProduto");
        }
    }
}
