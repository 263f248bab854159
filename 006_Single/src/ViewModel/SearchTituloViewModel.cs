/*
 * A paged, filterable search over items of type ItemTituloFluxoDTO, opened as a dialog. Each
 * public filter setter stores its value and calls the inherited Search. GetItems then turns the
 * current filters into a SearchTituloInfo through GetSearchInfo and passes it to the
 * TituloController. SetParameters presets the filters through the backing fields, so the setters
 * do not fire, and then searches once. It also sets _searched so that Loaded, which loads the
 * natureza list, does not start a second search. Ok sends CloseSearhDialogMsg only when a row is
 * selected or checked, and the caller then reads the chosen rows through GetSelectedItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ApiClient.Controllers;
using ApiClient.Factory;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Messages;

namespace Single.ViewModel
{
    public class SearchTituloViewModel : PaginationBaseViewModel<ItemTituloFluxoDTO>
    {
        /// <summary>
        /// Obtained from the generic factory and cast. If the factory returns any other controller
        /// type, the constructor throws InvalidCastException.
        /// </summary>
        private TituloController _controller;
        /// <summary>
        /// Set by SetParameters so the next Loaded skips its own Search. Loaded resets it to false
        /// only when the natureza lookup succeeds.
        /// </summary>
        private bool _searched;

        private NaturezaTituloDTO naturezaTitulo;
        private ObservableCollection<NaturezaTituloDTO> listaNaturezaTitulo;

        /// <summary>
        /// Kept as the enum and shown to the view as its description string through the TipoTitulo
        /// property.
        /// </summary>
        private TipoTitulo? tipoTitulo;
        private DateTime? dataVencimentoInicio;
        private DateTime? dataVencimentoFinal;
        private DateTime? dataEmissaoInicio;
        private DateTime? dataEmissaoFinal;
        /// <summary>
        /// Shown to the view as text through CodigoTitulo. Null means no code filter.
        /// </summary>
        private int? codigoTitulo;
        private Dominio.DTO.PessoaDTO selectedEmitenteDestinatario;
        private string searchEmitenteDestinatario;
        private decimal? valorMinimo;
        private decimal? valorMaximo;
        private ObservableCollection<Dominio.DTO.PessoaDTO> emitentesDestinatarios;
        private bool? faturados;

        /// <summary>
        /// Set to true only when SetParameters resolves a person. Nothing else in this class reads
        /// it.
        /// </summary>
        private bool selected;

        public SearchTituloViewModel(Services.ISessionService session) : base(session)
        {
            _controller = (TituloController)ControllerFactory.GetController<TituloDTO>();
            SelectTituloCommand = new RelayCommand<ItemTituloFluxoDTO>(SelectTitulo);
            SelectEmitenteDestinatarioCommand = new AsyncRelayCommand<Dominio.DTO.PessoaDTO>(SelectEmitenteDestinatario);
            // Fills the list with the description of each TipoTitulo value. The TipoTitulo setter
            // maps one of these strings back to the enum.
            ListaTipoTitulo = EnumExtensions.GetEnumListDescriptions<Dominio.Enumerations.TipoTitulo>(typeof(Dominio.Enumerations.TipoTitulo));
            OkCommand = new RelayCommand(Ok);
        }

        /// <summary>
        /// Writes the backing fields, not the properties, so that none of the setters' Search calls
        /// run. It raises each change by hand and searches once at the end. CodigoTitulo and
        /// NaturezaTitulo are not taken from the info. Because the method is async void, the caller
        /// regains control at the first await, before the person lookup finishes.
        /// </summary>
        public async void SetParameters(SearchTituloInfo searchTituloInfo)
        {
            if (searchTituloInfo == null)
            {
                return;
            }

            faturados = searchTituloInfo.Faturados;
            dataEmissaoInicio = searchTituloInfo.DataEmissaoInicio;
            dataEmissaoFinal = searchTituloInfo.DataEmissaoFinal;
            dataVencimentoInicio = searchTituloInfo.DataVencimentoInicio;
            dataVencimentoFinal = searchTituloInfo.DataVencimentoFinal;
            tipoTitulo = searchTituloInfo.TipoTitulo;
            valorMinimo = searchTituloInfo.ValorMinimo;
            valorMaximo = searchTituloInfo.ValorMaximo;

            // Set before the await, so a Loaded that finishes during the person lookup still sees
            // it.
            _searched = true;

            if (searchTituloInfo.IdPessoa.HasValue)
            {
                var result = await ApiClient.ApiHandler.PessoasController().Get(searchTituloInfo.IdPessoa.Value);

                if (result.IsSuccess)
                {
                    var pessoa = result.Value;
                    searchEmitenteDestinatario = pessoa.ToStr;
                    RaisePropertyChanged(nameof(SearchEmitenteDestinatario));
                    // Only Selected goes through its setter. The person is stored in the field, so
                    // SelectedEmitenteDestinatario's Search does not run here.
                    Selected = true;
                    selectedEmitenteDestinatario = pessoa;
                    RaisePropertyChanged(nameof(SelectedEmitenteDestinatario));
                }
                else
                {
                    // If the lookup fails, the other presets remain and the search below still
                    // runs without a person filter.
                    Notification(result.Error.Description, NotificationMsg.NotificationType.Error);
                }
            }

            RaisePropertyChanged(nameof(Faturados));
            RaisePropertyChanged(nameof(TipoTitulo));
            RaisePropertyChanged(nameof(DataEmissaoInicio));
            RaisePropertyChanged(nameof(DataEmissaoFinal));
            RaisePropertyChanged(nameof(DataVencimentoInicio));
            RaisePropertyChanged(nameof(DataVencimentoFinal));
            RaisePropertyChanged(nameof(ValorMinimo));
            RaisePropertyChanged(nameof(ValorMaximo));

            Search();
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand OkCommand { get; set; }
        public AsyncRelayCommand<Dominio.DTO.PessoaDTO> SelectEmitenteDestinatarioCommand { get; set; }
        public RelayCommand<ItemTituloFluxoDTO> SelectTituloCommand { get; set; }

        /// <summary>
        /// Requests every natureza with an empty SearchInfo and copies them into a new collection
        /// for the combo. On success it searches only if SetParameters has not already done so. On
        /// failure it only notifies, so _searched keeps its value.
        /// </summary>
        protected override async void Loaded()
        {
            var result = await ApiClient.ApiHandler.NaturezaTituloController().Search(new Dominio.Info.SearchInfo());

            if (result.IsSuccess)
            {
                var searcheditems = result.Value;
                var naturezas = new ObservableCollection<NaturezaTituloDTO>();

                foreach (var nat in searcheditems.Items)
                {
                    naturezas.Add(nat);
                }

                ListaNaturezaTitulo = naturezas;

                if (!_searched)
                {
                    Search();
                }
                _searched = false;
            }
            else
            {
                Notification(result.Error.Description, NotificationMsg.NotificationType.Error);
            }
        }

        private void SelectTitulo(ItemTituloFluxoDTO itemTitulo)
        {
            // Null rows and Filler rows are ignored. Clearing the previous selection first keeps
            // at most one selected row.
            if (itemTitulo != null && !itemTitulo.Filler)
            {
                var select = Items.Where(x => x.IsSelected).FirstOrDefault();

                if (select != null)
                {
                    select.IsSelected = false;
                }

                itemTitulo.IsSelected = true;
            }
        }

        /// <summary>
        /// Builds the request from the current fields. Page size is fixed at 30, results are
        /// ordered by VencimentoDesc, cancelled titles are excluded, and the page comes from the
        /// base CurrentPage. A filter left null is passed through as null.
        /// </summary>
        protected SearchTituloInfo GetSearchInfo()
        {
            return new SearchTituloInfo()
            {
                DataEmissaoFinal = this.DataEmissaoFinal,
                DataEmissaoInicio = this.DataEmissaoInicio,
                DataVencimentoFinal = this.DataVencimentoFinal,
                DataVencimentoInicio = this.DataVencimentoInicio,
                ValorMinimo = this.ValorMinimo,
                ValorMaximo = this.ValorMaximo,
                IdPessoa = this.SelectedEmitenteDestinatario?.Id,
                IdNaturezaTitulo = this.NaturezaTitulo?.Id,
                Page = this.CurrentPage,
                TipoTitulo = tipoTitulo,
                Take = 30,
                CodigoTitulo = codigoTitulo,
                OrderBy = OrderBy.VencimentoDesc,
                Cancelados = false,
                Faturados = Faturados
            };
        }

        /// <summary>
        /// A failed call is wrapped as a failed result carrying the same error. On success, the
        /// value is cast to SearchedInfo&lt;ItemTituloFluxoDTO&gt; and converted to the Result
        /// return type.
        /// </summary>
        protected override async Task<Result<SearchedInfo<ItemTituloFluxoDTO>>> GetItems()
        {
            var info = GetSearchInfo();
            var r = await _controller.Search(info);

            if (!r.IsSuccess)
            {
                return Result<SearchedInfo<ItemTituloFluxoDTO>>.Fail(r.Error);
            }

            return (SearchedInfo<ItemTituloFluxoDTO>)r.Value;
        }

        protected override void FillItems()
        {
            // Passes 9 to the FillItems extension on Items.
            Items.FillItems(9);
        }

        /// <summary>
        /// Projects the checked rows to their ItemTitulo. Returns an empty list when none are
        /// checked.
        /// </summary>
        public List<Dominio.DTO.ItemTituloDTO> GetSelectedItems()
        {
            return Items.Where(x => x.IsChecked).Select(x => x.ItemTitulo).ToList();
        }

        /// <summary>
        /// If no row is checked, the selected row is checked, so GetSelectedItems still returns it.
        /// For example, with 0 checked rows and row A selected, A becomes checked and the list
        /// holds only A. If rows are checked, the selected row is not added. With neither, no
        /// message is sent and the dialog stays open.
        /// </summary>
        private void Ok()
        {
            var itemSelected = Items.Where(x => x.IsSelected).FirstOrDefault();
            var itensChecked = Items.Count(x => x.IsChecked);

            if (itemSelected != null || itensChecked > 0)
            {
                if (itensChecked == 0)
                {
                    itemSelected.IsChecked = true;
                }

                WeakReferenceMessenger.Default.Send(new CloseSearhDialogMsg());
            }
        }


        /// <summary>
        /// Fetches page 1, up to 20 active persons matching the typed text, and replaces the
        /// suggestion list. The first suggestion is pre-checked.
        /// </summary>
        private async Task SearchPessoaEmitenteDestinatario()
        {
            var info = new Dominio.Info.SearchPessoaInfo
            {
                Search = SearchEmitenteDestinatario,
                Page = 1,
                Take = 20,
                Status = Dominio.Enumerations.SearchEntityStatus.Ativo
            };

            var result = await ApiClient.ApiHandler.PessoasController().Search(info);

            if (result.IsSuccess)
            {            
                var searcheditems = result.Value;
                EmitentesDestinatarios = new ObservableCollection<Dominio.DTO.PessoaDTO>(searcheditems.Items);

                if (EmitentesDestinatarios.Count > 0)
                {
                    EmitentesDestinatarios[0].IsChecked = true;
                }
            }
            else
            {
                Notification(result.Error.Description, NotificationMsg.NotificationType.Error);
            }
        }

        /// <summary>
        /// A null person is ignored. Otherwise the setter stores it, which calls Search.
        /// </summary>
        private async Task SelectEmitenteDestinatario(Dominio.DTO.PessoaDTO pessoa)
        {
            if (pessoa == null)
            {
                return;
            }

            SelectedEmitenteDestinatario = pessoa;
        }

        public Dominio.DTO.NaturezaTituloDTO NaturezaTitulo
        {
            get => naturezaTitulo;
            set
            {
                naturezaTitulo = value;
                RaisePropertyChanged(nameof(NaturezaTitulo));

                // Copies the natureza's type only when a type is already chosen. When no type is
                // set, picking a natureza leaves the type filter empty.
                if (value != null && tipoTitulo != null)
                {
                    tipoTitulo = value.TipoTitulo;
                    RaisePropertyChanged(nameof(TipoTitulo));
                }

                Search();
            }
        }

        public ObservableCollection<NaturezaTituloDTO> ListaNaturezaTitulo
        {
            get => listaNaturezaTitulo;
            set
            {
                listaNaturezaTitulo = value;
                RaisePropertyChanged(nameof(ListaNaturezaTitulo));
            }
        }

        public List<string> ListaTipoTitulo { get; set; }
        public string TipoTitulo
        {
            // Null when no type is chosen, which matches the blank case of the setter.
            get => tipoTitulo.HasValue ? tipoTitulo.Value.GetDescriptionFromEnum() : null;
            set
            {
                // Blank or whitespace text clears the filter. Any other text must match one of the
                // enum descriptions.
                if (string.IsNullOrWhiteSpace(value))
                {
                    tipoTitulo = null;
                }
                else
                {
                    tipoTitulo = value.GetEnumFromDescription<TipoTitulo>();
                }

                // Search is called before the change is raised, the same order used by the other
                // filter setters.
                Search();

                RaisePropertyChanged(nameof(TipoTitulo));
            }
        }

        public DateTime? DataVencimentoInicio
        {
            get => dataVencimentoInicio;
            set
            {
                dataVencimentoInicio = value;
                Search();
                RaisePropertyChanged(nameof(DataVencimentoInicio));
            }
        }

        public DateTime? DataVencimentoFinal
        {
            get => dataVencimentoFinal;
            set
            {
                dataVencimentoFinal = value;
                Search();
                RaisePropertyChanged(nameof(DataVencimentoFinal));
            }
        }

        public DateTime? DataEmissaoInicio
        {
            get => dataEmissaoInicio;
            set
            {
                dataEmissaoInicio = value;
                Search();
                RaisePropertyChanged(nameof(DataEmissaoInicio));
            }
        }

        public DateTime? DataEmissaoFinal
        {
            get => dataEmissaoFinal;
            set
            {
                dataEmissaoFinal = value;
                Search();
                RaisePropertyChanged(nameof(DataEmissaoFinal));
            }
        }

        public string CodigoTitulo
        {
            // Null is shown as an empty string and any value as its decimal digits, e.g. 42
            // becomes "42".
            get => codigoTitulo == null ? string.Empty : $"{codigoTitulo}";
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // int.Parse throws FormatException for non-numeric text and OverflowException
                    // for values outside the int range. In either case the field and the search
                    // stay unchanged.
                    codigoTitulo = int.Parse(value);
                }
                else
                {
                    codigoTitulo = null;
                }

                Search();
                RaisePropertyChanged(nameof(CodigoTitulo));
            }
        }

        public Dominio.DTO.PessoaDTO SelectedEmitenteDestinatario
        {
            get => selectedEmitenteDestinatario;
            set
            {
                selectedEmitenteDestinatario = value;
                Search();
                RaisePropertyChanged(nameof(SelectedEmitenteDestinatario));
            }
        }

        public string SearchEmitenteDestinatario
        {
            get => searchEmitenteDestinatario;
            set
            {
                // When the text is unchanged, the setter only re-raises the change.
                if (value != searchEmitenteDestinatario)
                {
                    searchEmitenteDestinatario = value;
                    // Not awaited. The Search below runs before the suggestions arrive.
                    SearchPessoaEmitenteDestinatario();

                    if (string.IsNullOrWhiteSpace(value))
                    {
                        // Blank text drops the chosen person through the setter, which itself
                        // calls Search. Blank input therefore starts two searches.
                        SelectedEmitenteDestinatario = null;
                    }

                    Search();
                }
                RaisePropertyChanged(nameof(SearchEmitenteDestinatario));                
            }
        }

        public decimal? ValorMinimo
        {
            get => valorMinimo;
            set
            {
                valorMinimo = value;
                Search();
                RaisePropertyChanged(nameof(ValorMinimo));
            }
        }

        public decimal? ValorMaximo
        {
            get => valorMaximo;
            set
            {
                valorMaximo = value;
                Search();
                RaisePropertyChanged(nameof(ValorMaximo));
            }
        }

        public ObservableCollection<Dominio.DTO.PessoaDTO> EmitentesDestinatarios
        {
            get => emitentesDestinatarios;
            set
            {
                emitentesDestinatarios = value;
                RaisePropertyChanged(nameof(EmitentesDestinatarios));
            }
        }

        /// <summary>
        /// Nullable, so the view can leave this filter unset. The value is copied as is into the
        /// Faturados field of the request.
        /// </summary>
        public bool? Faturados
        {
            get => faturados;
            set
            {
                faturados = value;
                Search();
                RaisePropertyChanged(nameof(Faturados));
            }
        }

        public bool Selected
        {
            get => selected;
            set
            {
                selected = value;
                RaisePropertyChanged(nameof(Selected));
            }
        }
    }
}
