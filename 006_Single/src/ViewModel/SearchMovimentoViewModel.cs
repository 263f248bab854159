/*
 * Backs a paged search dialog for movimento records, filtered by natureza de operação, natureza de
 * movimento, code, emission and movement date ranges, and an emitente/destinatário picked from a
 * live person lookup. Each filter setter stores its value and then calls the base Search, and
 * GetSearchInfo turns the stored fields into a SearchMovimentoInfo. Rows are highlighted through
 * SelectMovimentoCommand or checked. OkCommand sends CloseSearhDialogMsg once something is chosen,
 * and GetSelectedItems then returns the checked rows.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Extensions;
using Single.Messages;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    public class SearchMovimentoViewModel : PaginationBaseViewModel<MovimentoDTO>
    {
        public SearchMovimentoViewModel(ISessionService session) : base(session)
        {
            OkCommand = new RelayCommand(Ok);
            // The empty string put first in the natureza list reaches the NaturezaMovimento setter
            // as blank text, which clears that filter to null.
            ListaTipoNatureza = [.. EnumExtensions.GetEnumListDescriptions<NaturezaMovimento>(typeof(NaturezaMovimento))];
            ListaTipoNatureza.Insert(0, string.Empty);

            SelectEmitenteDestinatarioCommand = new AsyncRelayCommand<PessoaDTO?>(SelectEmitenteDestinatario);
            SelectMovimentoCommand = new RelayCommand<MovimentoDTO>(SelectMovimento);
        }

        public RelayCommand OkCommand { get; set; }
        public AsyncRelayCommand<PessoaDTO?> SelectEmitenteDestinatarioCommand { get; set; }
        public RelayCommand<MovimentoDTO> SelectMovimentoCommand { get; set; }

        /// <summary>
        /// Loads the natureza de operação choices before the first Search. A failed call leaves an
        /// empty list rather than null, and no notification is shown.
        /// </summary>
        protected override async void Loaded()
        {
            var naturezaOperacaoResult = await ApiHandler.NaturezaOperacaoController().Search(new SearchInfo());
            // Value is read only after checking IsSuccess, as in the service dialog.
            ListaNaturezaOperacao = naturezaOperacaoResult.IsSuccess ? [.. naturezaOperacaoResult.Value.Items] : [];

            Search();
        }

        /// <summary>
        /// Moves the highlight: the first highlighted row is cleared, then the clicked one is set.
        /// Null and Filler rows are ignored and leave the current highlight as it was.
        /// </summary>
        private void SelectMovimento(MovimentoDTO? movimento)
        {
            if (movimento is null || movimento.Filler)
                return;

            var previous = Items.Where(x => x.IsSelected).FirstOrDefault();

            if (previous != null)
                previous.IsSelected = false;

            movimento.IsSelected = true;
        }

        /// <summary>
        /// An unset person or natureza gives a null id, and a blank code gives a null Codigo.
        /// Cancelled entries are excluded, and CurrentPage picks which page of 30 rows, ordered by
        /// Chave, is requested.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchMovimentoInfo
            {
                Cancelados = false,
                DataEmissaoFinal = DataEmissaoFinal,
                DataEmissaoInicio = DataEmissaoInicio,
                DataMovimentoFinal = DataMovimentoFinal,
                DataMovimentoInicio = DataMovimentoInicio,
                IdEmitenteDestinatario = SelectedEmitenteDestinatario?.Id,
                IdNaturezaOperacao = NaturezaOperacao?.Id,
                NaturezaMovimento = naturezaMovimento,
                Page = CurrentPage,
                Take = 30,
                OrderBy = OrderBy.Chave,
                Codigo = codigo
            };
        }

        protected override void FillItems()
        {
            Items.FillItems(9);
        }

        /// <summary>
        /// Returns a new list of the checked rows. After Ok with nothing checked, this holds just
        /// the highlighted row.
        /// </summary>
        public List<MovimentoDTO> GetSelectedItems()
        {
            return [.. Items.Where(x => x.IsChecked)];
        }

        /// <summary>
        /// Checked rows take priority over the highlight. With A and B checked and C highlighted, A
        /// and B are returned and C is not. With nothing checked and C highlighted, C is checked
        /// and returned. With neither, no message is sent and the dialog stays open.
        /// </summary>
        private void Ok()
        {
            var selecao = Items.Where(x => x.IsSelected).FirstOrDefault();
            var totalChecked = Items.Count(x => x.IsChecked);

            if (selecao != null || totalChecked > 0)
            {
                if (totalChecked == 0)
                    selecao!.IsChecked = true;

                WeakReferenceMessenger.Default.Send(new CloseSearhDialogMsg());
            }
        }

        /// <summary>
        /// Requests page 1 with up to 20 people of any status matching the typed text.
        /// EmitentesDestinatarios is replaced by a new collection whose first entry is checked. The
        /// SearchEmitenteDestinatario setter runs this without awaiting it.
        /// </summary>
        private async Task SearchPessoaEmitenteDestinatario()
        {
            var filter = new SearchPessoaInfo
            {
                Search = SearchEmitenteDestinatario,
                Page = 1,
                Take = 20,
                Status = SearchEntityStatus.Todos
            };

            var pagedResult = await ApiHandler.PessoasController().Search(filter);

            EmitentesDestinatarios = [.. pagedResult.Value.Items];

            if (EmitentesDestinatarios.Count > 0)
                EmitentesDestinatarios[0].IsChecked = true;
        }

        /// <summary>
        /// A null argument keeps the current emitente/destinatário. Any other value is stored
        /// through the property, whose setter reruns Search.
        /// </summary>
        private async Task SelectEmitenteDestinatario(PessoaDTO? pessoa)
        {
            if (pessoa is  null) 
                return;

            SelectedEmitenteDestinatario = pessoa;
        }

        private List<NaturezaOperacaoDTO> listaNaturezaOperacao = null!;
        public List<NaturezaOperacaoDTO> ListaNaturezaOperacao { get => listaNaturezaOperacao; set { listaNaturezaOperacao = value; RaisePropertyChanged(nameof(ListaNaturezaOperacao)); } }

        private NaturezaOperacaoDTO naturezaOperacao = null!;
        public NaturezaOperacaoDTO NaturezaOperacao { get => naturezaOperacao; set { naturezaOperacao = value; Search(); RaisePropertyChanged(nameof(NaturezaOperacao)); } }

        public List<string> ListaTipoNatureza { get; set; } = null!;

        /// <summary>
        /// Nullable enum behind the string-typed binding, where null means no natureza filter.
        /// </summary>
        private NaturezaMovimento? naturezaMovimento;
        public string NaturezaMovimento
        {
            get => naturezaMovimento?.GetDescriptionFromEnum()!;
            // Blank text clears the filter. Any other text is turned back into the enum member
            // whose description matches it.
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    naturezaMovimento = null;
                else
                    naturezaMovimento = value.GetEnumFromDescription<NaturezaMovimento>();

                Search();
                RaisePropertyChanged(nameof(NaturezaMovimento));
            }
        }

        private long? codigo;
        public string Codigo
        {
            get => codigo is null ? string.Empty : $"{codigo}";
            // Blank text gives null, so the getter shows an empty string. Other text goes through
            // long.Parse, so non-numeric input throws before Search runs.
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                    codigo = long.Parse(value);
                else
                    codigo = null;

                Search();
                RaisePropertyChanged(nameof(Codigo));
            }
        }

        /// <summary>
        /// Each date bound is stored, triggers Search and is sent to the query as given.
        /// </summary>
        private DateTime? dataEmissaoInicio;
        public DateTime? DataEmissaoInicio { get => dataEmissaoInicio; set { dataEmissaoInicio = value; Search(); RaisePropertyChanged(nameof(DataEmissaoInicio)); } }

        private DateTime? dataEmissaoFinal;
        public DateTime? DataEmissaoFinal { get => dataEmissaoFinal; set { dataEmissaoFinal = value; Search(); RaisePropertyChanged(nameof(DataEmissaoFinal)); } }

        private DateTime? dataMovimentoInicio;
        public DateTime? DataMovimentoInicio { get => dataMovimentoInicio; set { dataMovimentoInicio = value; Search(); RaisePropertyChanged(nameof(DataMovimentoInicio)); } }

        private DateTime? dataMovimentoFinal;
        public DateTime? DataMovimentoFinal { get => dataMovimentoFinal; set { dataMovimentoFinal = value; Search(); RaisePropertyChanged(nameof(DataMovimentoFinal)); } }


        private ObservableCollection<PessoaDTO> emitentesDestinatarios = null!;
        public ObservableCollection<PessoaDTO> EmitentesDestinatarios { get => emitentesDestinatarios; set { emitentesDestinatarios = value; RaisePropertyChanged(nameof(EmitentesDestinatarios)); } }

        private PessoaDTO? selectedEmitenteDestinatario;
        public PessoaDTO? SelectedEmitenteDestinatario
        {
            get => selectedEmitenteDestinatario;
            set
            {
                selectedEmitenteDestinatario = value;
                Search();
                RaisePropertyChanged(nameof(SelectedEmitenteDestinatario));
            }
        }

        private string searchEmitenteDestinatario = null!;
        public string SearchEmitenteDestinatario
        {
            get => searchEmitenteDestinatario;
            // Only a changed value starts the person lookup and the main Search. Because the
            // lookup is not awaited, the list can update after Search has started. Clearing the
            // text also clears SelectedEmitenteDestinatario, whose setter runs Search too, so that
            // path searches twice.
            set
            {
                if (value != searchEmitenteDestinatario)
                {
                    searchEmitenteDestinatario = value;

                    _ = SearchPessoaEmitenteDestinatario();

                    if (string.IsNullOrWhiteSpace(value))
                        SelectedEmitenteDestinatario = null;

                    Search();
                }
                RaisePropertyChanged(nameof(SearchEmitenteDestinatario));
            }
        }
    }
}
