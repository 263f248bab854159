/*
 * Holds the filter criteria for searching movements, exposed as bindable properties that raise
 * change notifications. SetSearchInfo copies a SearchMovimentoInfo into those properties and loads
 * each referenced person, operation nature, product and employee from the API by id. GetSearchInfo
 * reads the properties back into a new search object, which is a SearchNfeInfo with the extra NF-e
 * fields when Nfe is on. Enum filters are kept as nullable enums but shown as description strings,
 * where a blank string means no filter. The constructor must create SearchNaturezaOperacaoInfo
 * before Nfe is ever set, because the Nfe setter writes to that object.
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Dominio.Enumerations;
using Single.Extensions;

namespace Single.Controls
{
    /// <summary>
    /// Interação lógica para SearchMovimento.xaml
    /// </summary>
    public partial class SearchMovimento : SearchInfoControl
    {
        private NaturezaOperacaoDTO naturezaOperacao;
        /// <summary>
        /// Backing value for the NaturezaMovimento string property; null means no nature filter and
        /// is what GetSearchInfo sends.
        /// </summary>
        private NaturezaMovimento? naturezaMovimento;
        /// <summary>
        /// Written straight by SetSearchInfo and parsed from text by the Codigo setter; null means
        /// no code filter.
        /// </summary>
        private long? codigo;
        private string numero;
        private PessoaDTO emitenteDestinatario;
        private FuncionarioDTO funcionario;
        private ProdutoDTO produto;
        /// <summary>
        /// Criteria object exposed through ProdutoSearchInfo; the constructor sets Servico to false
        /// on it.
        /// </summary>
        private SearchProdutoInfo produtoSearchInfo;
        private DateTime? dataEmissaoInicio;
        private DateTime? dataEmissaoFinal;
        private DateTime? dataMovimentoInicio;
        private DateTime? dataMovimentoFinal;
        private bool cancelados;
        private string chave;
        private bool autorizadas;
        private bool rejeitadas;
        /// <summary>
        /// Backing value for the SituacaoMovimento string property; it is only sent in the NF-e
        /// result.
        /// </summary>
        private SituacaoMovimento? situacaoMovimento;
        private SearchNaturezaOperacaoInfo searchNaturezaOperacaoInfo;
        private bool hideCancelados;
        private bool hideSituacao;
        /// <summary>
        /// Chooses which object type GetSearchInfo builds, and is set to true when SetSearchInfo
        /// receives a SearchNfeInfo.
        /// </summary>
        private bool nfe;
        private bool disableEmitenteDestinatario;
        private bool disableFuncionario;
        private bool disableProduto;

        public SearchMovimento()
        {
            // Created before InitializeComponent and before anything can set Nfe, since the Nfe
            // setter dereferences this object to set Fiscal.
            SearchNaturezaOperacaoInfo = new SearchNaturezaOperacaoInfo { Status = SearchEntityStatus.Todos };
            ListaTipoNatureza = EnumExtensions.GetEnumListDescriptions<NaturezaMovimento>(typeof(NaturezaMovimento));
            // A blank first entry lets the user choose no nature; the NaturezaMovimento setter
            // turns a blank value into null.
            ListaTipoNatureza.Insert(0, string.Empty);
            ProdutoSearchInfo = new SearchProdutoInfo { Servico = false };
            // Runs after the lists and criteria objects exist. ListaTipoNatureza is a plain
            // auto-property with no change notice, so it is filled before the bindings first read
            // it.
            InitializeComponent();
        }

        /// <summary>
        /// Calls the base first, then returns early if the input is not a SearchMovimentoInfo.
        /// Fields set before the first await show up at once, while each DTO appears only after its
        /// own API call finishes.
        /// </summary>
        public override async void SetSearchInfo(ISearchInfo searchInfo)
        {
            base.SetSearchInfo(searchInfo);

            if (searchInfo is not SearchMovimentoInfo searchMovimentoInfo)
                return;

            if (searchInfo is SearchNfeInfo searchNfeInfo)
            {
                // Turning Nfe on shows stackNfe and marks the operation nature search as Fiscal
                // before the NF-e fields are filled.
                Nfe = true;

                ListaSituacao = EnumExtensions.GetEnumListDescriptions<SituacaoMovimento>(typeof(SituacaoMovimento));
                ListaSituacao.Insert(0, string.Empty);
                // A null SituacaoMovimento gives a null description, which the setter stores as
                // null, meaning no filter.
                SituacaoMovimento = searchNfeInfo.SituacaoMovimento?.GetDescriptionFromEnum();

                if (!searchNfeInfo.Autorizada.HasValue)
                    Todos = true;
                else
                {
                    if (searchNfeInfo.Autorizada.Value)
                        Autorizadas = true;
                    else
                        Rejeitadas = true;
                }
            }

            DataEmissaoInicio = searchMovimentoInfo.DataEmissaoInicio;
            DataEmissaoFinal = searchMovimentoInfo.DataEmissaoFinal;
            DataMovimentoInicio = searchMovimentoInfo.DataMovimentoInicio;
            DataMovimentoFinal = searchMovimentoInfo.DataMovimentoFinal;
            NaturezaMovimento = searchMovimentoInfo.NaturezaMovimento?.GetDescriptionFromEnum();
            Numero = searchMovimentoInfo.Numero;
            // Written to the field, skipping the parsing setter; the notification for Codigo is
            // raised at the end of the method.
            codigo = searchMovimentoInfo.Codigo;
            // A null Cancelados becomes false.
            Cancelados = searchMovimentoInfo.Cancelados ?? default;

            // Each lookup is awaited in turn, and whatever the result's Value holds is assigned.
            if (searchMovimentoInfo.IdEmitenteDestinatario != null)
            {
                Result<PessoaDTO> pessoa = await ApiHandler.PessoasController().Get(searchMovimentoInfo.IdEmitenteDestinatario.Value);
                EmitenteDestinatario = pessoa.Value;
            }

            if (searchMovimentoInfo.IdNaturezaOperacao != null)
            {
                Result<NaturezaOperacaoDTO> naturezaOperacao = await ApiHandler.NaturezaOperacaoController().Get(searchMovimentoInfo.IdNaturezaOperacao.Value);
                NaturezaOperacao = naturezaOperacao.Value;
            }

            if (searchMovimentoInfo.IdProduto != null)
            {
                Result<ProdutoDTO> produto = await ApiHandler.ProdutosController().Get(searchMovimentoInfo.IdProduto.Value);
                Produto = produto.Value;
            }

            if (searchMovimentoInfo.IdFuncionario != null)
            {
                Result<FuncionarioDTO> funcionario = await ApiHandler.FuncionariosController().Get(searchMovimentoInfo.IdFuncionario.Value);
                Funcionario = funcionario.Value;
            }

            // Tells bindings that Codigo changed, since codigo was set directly without its
            // setter.
            RaisePropertyChanged(nameof(Codigo));
        }

        public override ISearchInfo GetSearchInfo()
        {
            if (Nfe)
            {
                // Stays null when neither flag is set, meaning all. Rejeitadas is checked after
                // Autorizadas, so if both are true the result is false.
                bool? autorizada = null;

                if (Autorizadas)
                    autorizada = true;

                if (Rejeitadas)
                    autorizada = false;

                // The NF-e form adds situation, authorization and key to the common movement
                // fields.
                return new SearchNfeInfo
                {
                    DataEmissaoFinal = DataEmissaoFinal,
                    DataEmissaoInicio = DataEmissaoInicio,
                    DataMovimentoFinal = DataMovimentoFinal,
                    DataMovimentoInicio = DataMovimentoInicio,
                    IdEmitenteDestinatario = EmitenteDestinatario?.PessoaId == Guid.Empty ? EmitenteDestinatario?.Id : EmitenteDestinatario?.PessoaId,
                    IdNaturezaOperacao = NaturezaOperacao?.Id,
                    IdProduto = Produto?.Id,
                    IdFuncionario = Funcionario?.Id,
                    NaturezaMovimento = naturezaMovimento,
                    Numero = Numero,
                    Codigo = codigo,
                    Cancelados = Cancelados,
                    SituacaoMovimento = situacaoMovimento,
                    Autorizada = autorizada,
                    Chave = Chave
                };
            }

            // The plain movement result leaves out situation, authorization and key, even if those
            // properties hold values.
            return new SearchMovimentoInfo
            {
                DataEmissaoFinal = DataEmissaoFinal,
                DataEmissaoInicio = DataEmissaoInicio,
                DataMovimentoFinal = DataMovimentoFinal,
                DataMovimentoInicio = DataMovimentoInicio,
                IdEmitenteDestinatario = EmitenteDestinatario?.PessoaId == Guid.Empty ? EmitenteDestinatario?.Id : EmitenteDestinatario?.PessoaId,
                IdNaturezaOperacao = NaturezaOperacao?.Id,
                IdProduto = Produto?.Id,
                IdFuncionario = Funcionario?.Id,
                NaturezaMovimento = naturezaMovimento,
                Numero = Numero,
                Codigo = codigo,
                Cancelados = Cancelados
            };
        }

        public NaturezaOperacaoDTO NaturezaOperacao
        {
            get => naturezaOperacao;
            set
            {
                naturezaOperacao = value;
                RaisePropertyChanged(nameof(NaturezaOperacao));
            }
        }

        public List<string> ListaTipoNatureza { get; set; }

        /// <summary>
        /// Text view of naturezaMovimento: the getter gives the enum's description, and the setter
        /// turns the description back into the enum or stores null when the text is blank.
        /// </summary>
        public string NaturezaMovimento
        {
            get => naturezaMovimento?.GetDescriptionFromEnum();
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    naturezaMovimento = null;
                else naturezaMovimento = value.GetEnumFromDescription<NaturezaMovimento>();

                RaisePropertyChanged(nameof(NaturezaMovimento));
            }
        }

        /// <summary>
        /// Text view of codigo, where null reads as an empty string.
        /// </summary>
        public string Codigo
        {
            get
            {
                if (!codigo.HasValue)
                    return string.Empty;

                return $"{codigo}";
            }
            set
            {
                // For example "42" becomes 42, and blank or whitespace becomes null. long.Parse
                // throws a FormatException for non-numeric text and an OverflowException for
                // values beyond the range of long.
                if (!string.IsNullOrWhiteSpace(value))
                    codigo = long.Parse(value);
                else codigo = null;

                RaisePropertyChanged(nameof(Codigo));
            }
        }

        public string Numero
        {
            get => numero;
            set
            {
                numero = value;
                RaisePropertyChanged(nameof(Numero));
            }
        }

        public PessoaDTO EmitenteDestinatario
        {
            get => emitenteDestinatario;
            set
            {
                emitenteDestinatario = value;
                RaisePropertyChanged(nameof(EmitenteDestinatario));
            }
        }

        public FuncionarioDTO Funcionario
        {
            get => funcionario;
            set
            {
                funcionario = value;
                RaisePropertyChanged(nameof(Funcionario));
            }
        }

        public ProdutoDTO Produto
        {
            get => produto;
            set
            {
                produto = value;
                RaisePropertyChanged(nameof(Produto));
            }
        }

        public SearchProdutoInfo ProdutoSearchInfo
        {
            get => produtoSearchInfo;
            set
            {
                produtoSearchInfo = value;
                RaisePropertyChanged(nameof(ProdutoSearchInfo));
            }
        }

        public DateTime? DataEmissaoInicio
        {
            get => dataEmissaoInicio;
            set
            {
                dataEmissaoInicio = value;
                RaisePropertyChanged(nameof(DataEmissaoInicio));
            }
        }

        public DateTime? DataEmissaoFinal
        {
            get => dataEmissaoFinal;
            set
            {
                dataEmissaoFinal = value;
                RaisePropertyChanged(nameof(DataEmissaoFinal));
            }
        }

        public DateTime? DataMovimentoInicio
        {
            get => dataMovimentoInicio;
            set
            {
                dataMovimentoInicio = value;
                RaisePropertyChanged(nameof(DataMovimentoInicio));
            }
        }

        public DateTime? DataMovimentoFinal
        {
            get => dataMovimentoFinal;
            set
            {
                dataMovimentoFinal = value;
                RaisePropertyChanged(nameof(DataMovimentoFinal));
            }
        }

        public bool Cancelados
        {
            get => cancelados;
            set
            {
                cancelados = value;
                RaisePropertyChanged(nameof(Cancelados));
            }
        }

        /// <summary>
        /// Only read when GetSearchInfo builds the NF-e form.
        /// </summary>
        public string Chave
        {
            get => chave;
            set
            {
                chave = value;
                RaisePropertyChanged(nameof(Chave));
            }
        }

        /// <summary>
        /// Independent of Rejeitadas; GetSearchInfo reduces the pair to a single nullable value.
        /// </summary>
        public bool Autorizadas
        {
            get => autorizadas;
            set
            {
                autorizadas = value;
                RaisePropertyChanged(nameof(Autorizadas));
            }
        }

        public bool Rejeitadas
        {
            get => rejeitadas;
            set
            {
                rejeitadas = value;
                RaisePropertyChanged(nameof(Rejeitadas));
            }
        }

        /// <summary>
        /// Filled only by SetSearchInfo for NF-e input, with a leading blank entry meaning no
        /// situation filter.
        /// </summary>
        public List<string> ListaSituacao { get; set; }

        /// <summary>
        /// Same description-to-enum mapping as NaturezaMovimento, with blank mapping to null.
        /// </summary>
        public string SituacaoMovimento
        {
            get => situacaoMovimento?.GetDescriptionFromEnum();
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    situacaoMovimento = null;
                else situacaoMovimento = value.GetEnumFromDescription<SituacaoMovimento>();

                RaisePropertyChanged(nameof(SituacaoMovimento));
            }
        }

        public SearchNaturezaOperacaoInfo SearchNaturezaOperacaoInfo
        {
            get => searchNaturezaOperacaoInfo;
            set
            {
                searchNaturezaOperacaoInfo = value;
                RaisePropertyChanged(nameof(SearchNaturezaOperacaoInfo));
            }
        }

        /// <summary>
        /// Only collapses cbCancelados when set to true; setting false later does not show it
        /// again, and no change notification is raised.
        /// </summary>
        public bool HideCancelados
        {
            get => hideCancelados;
            set
            {
                hideCancelados = value;

                if (value)
                    cbCancelados.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only collapses stackSituacao when set to true, never shows it again, and raises no
        /// notification.
        /// </summary>
        public bool HideSituacao
        {
            get => hideSituacao;
            set
            {
                hideSituacao = value;

                if (value)
                    stackSituacao.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// True shows stackNfe and sets Fiscal on the current SearchNaturezaOperacaoInfo object.
        /// False changes neither, so a later false leaves both as they were.
        /// </summary>
        public bool Nfe
        {
            get => nfe;
            set
            {
                nfe = value;

                if (value)
                {
                    stackNfe.Visibility = System.Windows.Visibility.Visible;
                    SearchNaturezaOperacaoInfo.Fiscal = true;
                }

                RaisePropertyChanged(nameof(Nfe));
            }
        }

        /// <summary>
        /// Only stored and notified; nothing in this class reads it.
        /// </summary>
        public bool DisableEmitenteDestinatario
        {
            get => disableEmitenteDestinatario;
            set
            {
                disableEmitenteDestinatario = value;
                RaisePropertyChanged(nameof(DisableEmitenteDestinatario));
            }
        }

        /// <summary>
        /// Only stored and notified, like DisableEmitenteDestinatario.
        /// </summary>
        public bool DisableFuncionario
        {
            get => disableFuncionario;
            set
            {
                disableFuncionario = value;
                RaisePropertyChanged(nameof(DisableFuncionario));
            }
        }

        /// <summary>
        /// Only stored and notified; it does not clear Produto or affect GetSearchInfo.
        /// </summary>
        public bool DisableProduto
        {
            get => disableProduto;
            set
            {
                disableProduto = value;
                RaisePropertyChanged(nameof(DisableProduto));
            }
        }
    }
}
