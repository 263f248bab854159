/*
 * Builds a paged Titulo search from the filter properties the view binds to, sends it through the
 * TituloController, and exposes the returned rows together with two balance totals. GetSearchInfo
 * gathers the filters into a SearchTituloInfo. GetItems sends it and copies SaldoBaixado and
 * SaldoABaixar from the same response. Clean resets the filters. Edit loads the full TituloDTO for
 * the selected row and then sends a CadastroMsg on the default WeakReferenceMessenger, while New
 * sends an empty one. The title type and title code are held as a nullable enum and a nullable
 * int, and each is exposed as a string that is converted on every get and set.
 */
using ApiClient.Controllers;
using ApiClient.Factory;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
namespace Single.ViewModel
{
    /// <summary>
    /// Search view model over ItemTituloFluxoDTO rows; SelectedItem and CurrentPage, used below,
    /// are not declared here and come from BuscaBaseViewModel.
    /// </summary>
    [Module(Modules.Financeiro, SubModules.Titulo)]
    public class FluxoTituloViewModel : BuscaBaseViewModel<ItemTituloFluxoDTO>
    {
        /// <summary>
        /// Narrowed with as, so it is null if the factory returns a controller of another type;
        /// both Edit and GetItems call it.
        /// </summary>
        ApiClient.Controllers.TituloController _controller;
        public FluxoTituloViewModel(ISessionService session) : base(session)
        {
            _controller = ControllerFactory.GetController<TituloDTO>() as TituloController;
            // The list holds TipoTitulo descriptions with an empty string inserted at index 0.
            // Choosing that entry makes the TipoTitulo setter store null, and GetSearchInfo then
            // sends a null type.
            ListaTipoTitulo = EnumExtensions.GetEnumListDescriptions<TipoTitulo>(typeof(TipoTitulo));
            ListaTipoTitulo.Insert(0, string.Empty);
        }

        public SingleRelayCommand DeleteCommand { get; set; }

        /// <summary>
        /// async void, so a failed Get cannot be awaited by the caller; result.Value is sent
        /// only when IsSuccess is true.
        /// </summary>
        protected override async void Edit()
        {
            // List rows are ItemTituloFluxoDTO, so the full TituloDTO is fetched by IdTitulo
            // before the message is sent; with no selection nothing happens.
            if (SelectedItem != null)
            {
                var result = await _controller.Get(SelectedItem.IdTitulo);
                if (!ProccessResult(result))
                    return;
                WeakReferenceMessenger.Default.Send(new CadastroMsg<TituloDTO>(result.Value));
            }
        }

        protected override void New()
        {
            // Sent without a TituloDTO, unlike Edit, which passes the loaded record.
            WeakReferenceMessenger.Default.Send(new CadastroMsg<TituloDTO> { });
        }

        /// <summary>
        /// Assigning Vencidos runs its setter, which clears the payment and due dates and
        /// Cancelados a second time; every assignment raises its own change notification.
        /// </summary>
        protected override void Clean()
        {
            DataEmissaoFinal = null;
            DataEmissaoInicio = null;
            DataVencimentoFinal = null;
            DataVencimentoInicio = null;
            DataPagamentoInicio = null;
            DataPagamentoFinal = null;
            EmitenteDestinatario = null;
            Bem = null;
            Baixados = null;
            NaturezaTitulo = null;
            TipoTitulo = null;
            CodigoTitulo = null;
            Cancelados = false;
            Vencidos = false;
            // Amount limits reset to null, so no value range is sent after Clean.
            ValorMinimo = null;
            ValorMaximo = null;
        }

        protected override ISearchInfo GetSearchInfo()
        {
            // The selected person, asset and nature contribute only their Id (and ToStr for person
            // and nature), which is null when nothing is selected. TipoTitulo and CodigoTitulo are
            // read from the backing fields, so the typed values are sent rather than strings. Each
            // request asks for 50 items in ascending order, and Baixados is sent as Faturados.
            return new SearchTituloInfo()
            {
                DataEmissaoFinal = DataEmissaoFinal,
                DataEmissaoInicio = DataEmissaoInicio,
                DataVencimentoFinal = DataVencimentoFinal,
                DataVencimentoInicio = DataVencimentoInicio,
                DataPagamentoInicio = DataPagamentoInicio,
                DataPagamentoFinal = DataPagamentoFinal,
                IdPessoa = EmitenteDestinatario?.Id,
                Pessoa = EmitenteDestinatario?.ToStr,
                IdBem = Bem?.Id,
                IdNaturezaTitulo = NaturezaTitulo?.Id,
                NaturezaTitulo = NaturezaTitulo?.ToStr,
                ValorMinimo = ValorMinimo,
                ValorMaximo = ValorMaximo,
                Faturados = Baixados,
                Page = CurrentPage,
                TipoTitulo = tipoTitulo,
                Take = 50,
                CodigoTitulo = codigoTitulo,
                Cancelados = Cancelados,
                Vencidos = Vencidos,
                OrderBy = Dominio.Info.OrderBy.Asc,
            };
        }

        protected override async Task<Result<SearchedInfo<ItemTituloFluxoDTO>>> GetItems()
        {
            // GetSearchInfo always builds a SearchTituloInfo, so this cast holds. On failure only
            // the error is passed on, and SaldoBaixado and SaldoBaixar keep their previous values.
            var result = await _controller.Search((SearchTituloInfo)GetSearchInfo());
            if (!result.IsSuccess)
                return Result<SearchedInfo<ItemTituloFluxoDTO>>.Fail(result.Error);

            SaldoBaixado = result.Value.SaldoBaixado;
            SaldoBaixar = result.Value.SaldoABaixar;

            return result.Value;
        }


        private NaturezaTituloDTO naturezaTitulo;

        public NaturezaTituloDTO NaturezaTitulo
        {
            get { return naturezaTitulo; }
            set
            {
                naturezaTitulo = value;
                RaisePropertyChanged("NaturezaTitulo");

                // The type is copied from the chosen nature only when a type is already set. With
                // TipoTitulo empty, choosing a nature leaves it empty. With a type already chosen,
                // it is replaced by the nature's type, or cleared if the nature has none.
                if (value != null && tipoTitulo != null)
                    TipoTitulo = value.TipoTitulo?.GetDescriptionFromEnum();
            }
        }

        public List<string> ListaTipoTitulo { get; set; }

        private TipoTitulo? tipoTitulo = null;
        /// <summary>
        /// Blank or whitespace input stores null, and the getter then returns null rather than an
        /// empty string. Any other text is mapped back to the enum with GetEnumFromDescription.
        /// </summary>
        public string TipoTitulo
        {
            get { return tipoTitulo?.GetDescriptionFromEnum(); }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    tipoTitulo = null;
                else
                    tipoTitulo = value.GetEnumFromDescription<TipoTitulo>();
                RaisePropertyChanged("TipoTitulo");

            }
        }

        private PessoaDTO emitenteDestinatario;

        public PessoaDTO EmitenteDestinatario
        {
            get { return emitenteDestinatario; }
            set
            {
                emitenteDestinatario = value;
                RaisePropertyChanged("EmitenteDestinatario");
            }
        }

        private DateTime? dataVencimentoInicio;

        public DateTime? DataVencimentoInicio
        {
            get { return dataVencimentoInicio; }
            set
            {
                dataVencimentoInicio = value;
                RaisePropertyChanged("DataVencimentoInicio");
            }
        }

        private DateTime? dataVencimentoFinal;

        public DateTime? DataVencimentoFinal
        {
            get { return dataVencimentoFinal; }
            set
            {
                dataVencimentoFinal = value;
                RaisePropertyChanged("DataVencimentoFinal");
            }
        }

        private DateTime? dataEmissaoInicio;

        public DateTime? DataEmissaoInicio
        {
            get { return dataEmissaoInicio; }
            set
            {
                dataEmissaoInicio = value;
                RaisePropertyChanged("DataEmissaoInicio");
            }
        }

        private DateTime? dataEmissaoFinal;

        public DateTime? DataEmissaoFinal
        {
            get { return dataEmissaoFinal; }
            set
            {
                dataEmissaoFinal = value;
                RaisePropertyChanged("DataEmissaoFinal");
            }
        }

        private DateTime? dataPagamentoInicio;

        public DateTime? DataPagamentoInicio
        {
            get { return dataPagamentoInicio; }
            set
            {
                dataPagamentoInicio = value;
                RaisePropertyChanged("DataPagamentoInicio");
            }
        }

        private DateTime? dataPagamentoFinal;

        public DateTime? DataPagamentoFinal
        {
            get { return dataPagamentoFinal; }
            set
            {
                dataPagamentoFinal = value;
                RaisePropertyChanged("DataPagamentoFinal");
            }
        }

        private decimal? valorMinimo;

        public decimal? ValorMinimo
        {
            get { return valorMinimo; }
            set
            {
                valorMinimo = value;
                RaisePropertyChanged("ValorMinimo");
            }
        }

        private decimal? valorMaximo;

        public decimal? ValorMaximo
        {
            get { return valorMaximo; }
            set
            {
                valorMaximo = value;
                RaisePropertyChanged("ValorMaximo");
            }
        }


        private int? codigoTitulo;

        /// <summary>
        /// Setting "42" stores 42 and reads back "42". Blank text stores null and reads back as an
        /// empty string. If int.Parse cannot read the text, the setter throws before either the
        /// field or the notification changes.
        /// </summary>
        public string CodigoTitulo
        {
            get
            {
                if (codigoTitulo == null)
                    return string.Empty;
                return $"{codigoTitulo}";
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                    codigoTitulo = int.Parse(value);
                else
                    codigoTitulo = null;
                RaisePropertyChanged("CodigoTitulo");
            }
        }

        private BemDTO bem;

        public BemDTO Bem
        {
            get { return bem; }
            set
            {
                bem = value;
                RaisePropertyChanged("Bem");
            }
        }

        private bool cancelados = false;

        public bool Cancelados
        {
            get { return cancelados; }
            set
            {
                cancelados = value;
                RaisePropertyChanged("Cancelados");
            }
        }

        /// <summary>
        /// A three-state filter: null, true or false is passed as it is to Faturados.
        /// </summary>
        private bool? baixados = null;

        public bool? Baixados
        {
            get { return baixados; }
            set
            {
                baixados = value;
                RaisePropertyChanged("Baixados");
            }
        }

        private bool vencidos = false;

        /// <summary>
        /// Any assignment, including false, clears the payment and due date ranges and Cancelados.
        /// Those filters therefore have to be set after this one.
        /// </summary>
        public bool Vencidos
        {
            get { return vencidos; }
            set
            {
                vencidos = value;
                DataPagamentoFinal = null;
                DataPagamentoInicio = null;
                DataVencimentoFinal = null;
                DataVencimentoInicio = null;
                Cancelados = false;
                RaisePropertyChanged("Vencidos");
            }
        }
        /// <summary>
        /// Both balances start at 0 and are updated only by a successful GetItems.
        /// </summary>
        private decimal saldoBaixar = 0;

        public decimal SaldoBaixar
        {
            get { return saldoBaixar; }
            set
            {
                saldoBaixar = value;
                RaisePropertyChanged("SaldoBaixar");
            }
        }

        private decimal saldoBaixado = 0;

        public decimal SaldoBaixado
        {
            get { return saldoBaixado; }
            set
            {
                saldoBaixado = value;
                RaisePropertyChanged("SaldoBaixado");
            }
        }



    }
}
