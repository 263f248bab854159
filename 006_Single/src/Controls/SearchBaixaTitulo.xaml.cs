/*
 * Edits the filters of a SearchBaixaTituloInfo search and converts them to and from that info
 * object. SetSearchInfo fills the control from a stored filter: it turns enum values into their
 * descriptions and loads the referenced NaturezaTitulo, Carteira, Conta and EmitenteDestinatario
 * records from the API by id. GetSearchInfo reads the current selections back into a new info
 * object that holds only ids, enums, dates and the Canceladas flag. Each property setter raises a
 * change notification so bound fields refresh.
 */
using ApiClient;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Single.Extensions;
using System.Collections.Generic;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for SearchBaixaTitulo.xaml
    /// </summary>
    public partial class SearchBaixaTitulo : SearchInfoControl
    {
        /// <summary>
        /// Because this is async void, the caller gets control back at the first await, so the
        /// looked-up records appear later, one request at a time, in the order below.
        /// </summary>
        public override async void SetSearchInfo(ISearchInfo searchInfo)
        {
            base.SetSearchInfo(searchInfo);

            // Any other ISearchInfo type gets only the base class's handling.
            if (searchInfo is not SearchBaixaTituloInfo searchInfoBaixaTitulo)
            {
                return;
            }

            ListaTipoTitulo = Single.Extensions.EnumExtensions.GetEnumListDescriptions<TipoTitulo>(typeof(TipoTitulo));
            // The empty entry at index 0 lets the user pick no type, and the setters map a blank
            // string to null, meaning no filter.
            ListaTipoTitulo.Insert(0, string.Empty);

            ListaTipoBaixa = Single.Extensions.EnumExtensions.GetEnumListDescriptions<TipoBaixa>(typeof(TipoBaixa));
            ListaTipoBaixa.Insert(0, string.Empty);

            DataBaixaInicio = searchInfoBaixaTitulo.DataBaixaInicio;
            DataBaixaFinal = searchInfoBaixaTitulo.DataBaixaFinal;
            DataCadastroInicio = searchInfoBaixaTitulo.DataCadastroInicio;
            DataCadastroFinal = searchInfoBaixaTitulo.DataCadastroFinal;
            TipoBaixa = searchInfoBaixaTitulo.TipoBaixa?.GetDescriptionFromEnum();
            // TipoTitulo is assigned before NaturezaTitulo is fetched, so when both are stored,
            // the NaturezaTitulo setter later overwrites this value with that record's own
            // TipoTitulo.
            TipoTitulo = searchInfoBaixaTitulo.TipoTitulo?.GetDescriptionFromEnum();
            Canceladas = searchInfoBaixaTitulo.Canceladas;

            if (searchInfoBaixaTitulo.IdNaturezaTitulo is not null)
            {
                // Each lookup is awaited and the result's Value is taken; a null id skips the
                // request and leaves the current property as it is.
                NaturezaTitulo = (await ApiHandler.NaturezaTituloController().Get(searchInfoBaixaTitulo.IdNaturezaTitulo.Value)).Value;
            }

            if (searchInfoBaixaTitulo.IdCarteria is not null)
            {
                Carteira = (await ApiHandler.CarteiraController().Get(searchInfoBaixaTitulo.IdCarteria.Value)).Value;
            }

            if (searchInfoBaixaTitulo.IdConta is not null)
            {
                Conta = (await ApiHandler.ContaBancariaController().Get(searchInfoBaixaTitulo.IdConta.Value)).Value;
            }

            if (searchInfoBaixaTitulo.IdPessoa is not null)
            {
                EmitenteDestinatario = (await ApiHandler.PessoasController().Get(searchInfoBaixaTitulo.IdPessoa.Value)).Value;
            }
        }

        /// <summary>
        /// Reads the backing enum fields directly instead of the description strings, and stores
        /// only the Id of each selected record.
        /// </summary>
        public override ISearchInfo GetSearchInfo()
            => new SearchBaixaTituloInfo()
            {
                IdNaturezaTitulo = NaturezaTitulo?.Id,
                DataBaixaInicio = DataBaixaInicio,
                DataBaixaFinal = DataBaixaFinal,
                DataCadastroInicio = DataCadastroInicio,
                DataCadastroFinal = DataCadastroFinal,
                IdCarteria = Carteira?.Id,
                IdConta = Conta?.Id,
                IdPessoa = EmitenteDestinatario?.Id,
                TipoBaixa = tipoBaixa,
                TipoTitulo = tipoTitulo,
                Canceladas = Canceladas
            };

        public SearchBaixaTitulo() => InitializeComponent();

        public Dominio.DTO.NaturezaTituloDTO NaturezaTitulo
        {
            get => naturezaTitulo; set
            {
                naturezaTitulo = value;
                RaisePropertyChanged(nameof(NaturezaTitulo));

                // Picking a NaturezaTitulo overrides the type only when one is already selected,
                // and it clears the selection if that record's TipoTitulo is null; with no type
                // selected, none is set.
                if (value is not null && tipoTitulo is not null)
                {
                    TipoTitulo = value.TipoTitulo?.GetDescriptionFromEnum();
                }
            }
        }
        private Dominio.DTO.NaturezaTituloDTO naturezaTitulo;

        public List<string> ListaTipoTitulo { get; set; }
        public string TipoTitulo
        {
            // The combo box binds to descriptions, so a selected description string is turned back
            // into its TipoTitulo value here and stored in the nullable field; blank or whitespace
            // means no filter.
            get => tipoTitulo?.GetDescriptionFromEnum(); set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    tipoTitulo = null;
                }
                else
                {
                    tipoTitulo = value.GetEnumFromDescription<TipoTitulo>();
                }

                RaisePropertyChanged(nameof(TipoTitulo));
            }
        }
        private TipoTitulo? tipoTitulo;

        public List<string> ListaTipoBaixa { get; set; }
        public string TipoBaixa
        {
            // Uses the same description-to-enum mapping as TipoTitulo, here for TipoBaixa.
            get => tipoBaixa?.GetDescriptionFromEnum(); set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    tipoBaixa = null;
                }
                else
                {
                    tipoBaixa = value.GetEnumFromDescription<TipoBaixa>();
                }

                RaisePropertyChanged(nameof(TipoBaixa));
            }
        }
        private TipoBaixa? tipoBaixa;

        /// <summary>
        /// The four date bounds pass unchanged between the info object and the bound fields.
        /// </summary>
        public DateTime? DataBaixaInicio
        {
            get => dataBaixaInicio; set { dataBaixaInicio = value; RaisePropertyChanged(nameof (DataBaixaInicio)); }
        }
        private DateTime? dataBaixaInicio;

        public DateTime? DataBaixaFinal
        {
            get => dataBaixaFinal; set { dataBaixaFinal = value; RaisePropertyChanged(nameof(DataBaixaFinal)); }
        }
        private DateTime? dataBaixaFinal;

        public DateTime? DataCadastroInicio
        {
            get => dataCadastroInicio; set { dataCadastroInicio = value; RaisePropertyChanged(nameof(DataCadastroInicio)); }
        }
        private DateTime? dataCadastroInicio;

        public DateTime? DataCadastroFinal
        {
            get => dataCadastroFinal; set { dataCadastroFinal = value; RaisePropertyChanged(nameof(DataCadastroFinal)); }
        }
        private DateTime? dataCadastroFinal;

        public Dominio.DTO.ContaBancariaDTO Conta
        {
            get => conta; set { conta = value; RaisePropertyChanged(nameof(Conta)); }
        }
        private Dominio.DTO.ContaBancariaDTO conta;

        public Dominio.DTO.CarteiraDTO Carteira
        {
            get => carteira; set { carteira = value; RaisePropertyChanged(nameof(Carteira)); }
        }
        private Dominio.DTO.CarteiraDTO carteira;

        public Dominio.DTO.PessoaDTO EmitenteDestinatario
        {
            get => emitenteDestinatario; set { emitenteDestinatario = value; RaisePropertyChanged(nameof(EmitenteDestinatario)); }
        }
        private Dominio.DTO.PessoaDTO emitenteDestinatario;

        public bool Canceladas
        {
            get => canceladas; set
            {
                canceladas = value; RaisePropertyChanged(nameof(Canceladas));
            }
        }

        private bool canceladas;
    }
}
