/*
 * Backs a paged search dialog for service records, filtered by natureza de serviço, code, an
 * emission date range, and a cliente and funcionário, each picked from its own live lookup. Filter
 * setters store their value and then call the base Search, and GetSearchInfo turns the fields into
 * a SearchServicoInfo. Failed API calls go to Notification as errors and leave the bound lists
 * unchanged. Rows are highlighted through SelectServicoCommand or checked. OkCommand sends
 * CloseSearhDialogMsg once something is chosen, and GetSelectedItems then returns the checked
 * rows.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Extensions;
using Single.Messages;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    public class SearchServicoViewModel : PaginationBaseViewModel<ServicoDTO>
    {
        public SearchServicoViewModel(ISessionService session) : base(session)
        {
            OkCommand = new RelayCommand(Ok);
            SelectClienteCommand = new AsyncRelayCommand<ClienteDTO?>(SelectCliente);
            SelectFuncionarioCommand = new AsyncRelayCommand<FuncionarioDTO?>(SelectFuncionario);
            SelectServicoCommand = new RelayCommand<ServicoDTO>(SelectServico);
        }

        public AsyncRelayCommand<ClienteDTO?> SelectClienteCommand { get; set; }
        public AsyncRelayCommand<FuncionarioDTO?> SelectFuncionarioCommand { get; set; }
        public RelayCommand<ServicoDTO> SelectServicoCommand { get; set; }
        public RelayCommand OkCommand { get; set; }
        /// <summary>
        /// The natureza de serviço choices are loaded first, and then the first Search runs whether
        /// or not that call succeeded. On failure ListaNaturezaServico keeps its previous value,
        /// which is null before any success, and the error text is shown as an error notification.
        /// </summary>
        protected override async void Loaded()
        {
            var naturezaServicoResult = await ApiHandler.NaturezaServicoController().Search(new SearchInfo());

            if (naturezaServicoResult.IsSuccess)
                ListaNaturezaServico = [.. naturezaServicoResult.Value.Items];
            else
                Notification(naturezaServicoResult.Error!.ToString()!, NotificationMsg.NotificationType.Error);

            Search();
        }

        protected override void FillItems()
        {
            Items.FillItems(9);
        }

        /// <summary>
        /// Returns a new list of the checked rows. After Ok with nothing checked, this holds just
        /// the highlighted row.
        /// </summary>
        public List<ServicoDTO> GetSelectedItems()
        {
            return [.. Items.Where(x => x.IsChecked)];
        }

        /// <summary>
        /// A null argument keeps the current cliente. Any other value goes through SelectedCliente,
        /// whose setter reruns Search. The method awaits nothing, so it completes synchronously.
        /// </summary>
        public async Task SelectCliente(ClienteDTO? cliente)
        {
            if (cliente is null)
                return;

            SelectedCliente = cliente;
        }

        /// <summary>
        /// Follows the same rule for funcionário: null is ignored, and any other value becomes
        /// SelectedFuncionario and triggers Search.
        /// </summary>
        public async Task SelectFuncionario(FuncionarioDTO? funcionario)
        {
            if (funcionario is null)
                return;

            SelectedFuncionario = funcionario;
        }

        /// <summary>
        /// Requests page 1 with up to 20 clientes of any status matching SearchCliente. On success
        /// Clientes becomes a new collection whose first entry is checked, and an empty result
        /// leaves nothing checked. On failure the old collection stays and the error is shown.
        /// </summary>
        private async Task SearchClientes()
        {
            var filter = new SearchPessoaInfo
            {
                Search = SearchCliente,
                Page = 1,
                Take = 20,
                Status = SearchEntityStatus.Todos
            };

            var pagedResult = await ApiHandler.ClientesController().Search(filter);

            if (pagedResult.IsSuccess)
            {
                Clientes = [.. pagedResult.Value.Items];

                if (Clientes.Count > 0)
                    Clientes[0].IsChecked = true;
            }
            else
                Notification(pagedResult.Error!.ToString()!, NotificationMsg.NotificationType.Error);
        }

        /// <summary>
        /// Follows the same flow as SearchClientes, but reads SearchFuncionario and replaces
        /// Funcionarios. On failure the previous collection stays bound.
        /// </summary>
        private async Task SearchFuncionarios()
        {
            var filter = new SearchPessoaInfo
            {
                Search = SearchFuncionario,
                Page = 1,
                Take = 20,
                Status = SearchEntityStatus.Todos
            };

            var pagedResult = await ApiHandler.FuncionariosController().Search(filter);

            if (pagedResult.IsSuccess)
            {
                Funcionarios = [.. pagedResult.Value.Items];

                if (Funcionarios.Count > 0)
                    Funcionarios[0].IsChecked = true;
            }
            else
                Notification(pagedResult.Error!.ToString()!, NotificationMsg.NotificationType.Error);
        }

        /// <summary>
        /// Checked rows take priority over the highlight. With rows 2 and 5 checked and row 7
        /// highlighted, only 2 and 5 are returned. With nothing checked and row 7 highlighted, row
        /// 7 is checked and returned. With neither, no message is sent and the dialog stays open.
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
        /// Moves the highlight: the first highlighted row is cleared, then the clicked one is set.
        /// Null and Filler rows are ignored, so the existing highlight survives clicks on them.
        /// </summary>
        private void SelectServico(ServicoDTO? servico)
        {
            if (servico is null || servico.Filler)
                return;

            var previous = Items.Where(x => x.IsSelected).FirstOrDefault();

            if (previous != null)
                previous.IsSelected = false;

            servico.IsSelected = true;
        }

        /// <summary>
        /// The emission dates map to DataInicio and DataFinal. Pages hold 30 rows, cancelled orders
        /// are excluded, and results are ordered by key.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            // An unset cliente, funcionário or natureza sends a null id, and a blank code sends a
            // null Codigo. CurrentPage selects which 30-row page comes back.
            return new SearchServicoInfo
            {
                IdCliente = SelectedCliente?.Id,
                IdNaturezaServico = NaturezaServico?.Id,
                IdFuncionario = SelectedFuncionario?.Id,
                Codigo = codigo,
                DataInicio = DataEmissaoInicio,
                DataFinal = DataEmissaoFinal,
                Page = CurrentPage,
                Take = 30,
                Cancelados = false,
                OrderBy = OrderBy.Chave
            };
        }

        private List<NaturezaServicoDTO> listaNaturezaServico = null!;
        public List<NaturezaServicoDTO> ListaNaturezaServico { get => listaNaturezaServico; set { listaNaturezaServico = value; RaisePropertyChanged(nameof(ListaNaturezaServico)); } }

        private NaturezaServicoDTO naturezaServico = null!;
        /// <summary>
        /// Setting the natureza stores it and reruns Search. Its choices come from the list filled
        /// in Loaded.
        /// </summary>
        public NaturezaServicoDTO NaturezaServico { get => naturezaServico; set { naturezaServico = value; Search(); RaisePropertyChanged(nameof(NaturezaServico)); } }

        private long? codigo;
        public string Codigo
        {
            get => codigo is null ? string.Empty : $"{codigo}";
            set
            {
                // Blank text gives null, so the getter shows an empty string. Otherwise long.Parse
                // converts it, for example "42" to 42, and non-numeric text throws before Search
                // runs.
                if (!string.IsNullOrWhiteSpace(value))
                    codigo = long.Parse(value);
                else
                    codigo = null;

                Search();
                RaisePropertyChanged(nameof(Codigo));
            }
        }

        private DateTime? dataEmissaoInicio;
        /// <summary>
        /// Each emission bound is stored and triggers Search. It is sent as DataInicio or DataFinal
        /// without changes.
        /// </summary>
        public DateTime? DataEmissaoInicio { get => dataEmissaoInicio; set { dataEmissaoInicio = value; Search(); RaisePropertyChanged(nameof(DataEmissaoInicio)); } }

        private DateTime? dataEmissaoFinal;
        public DateTime? DataEmissaoFinal { get => dataEmissaoFinal; set { dataEmissaoFinal = value; Search(); RaisePropertyChanged(nameof(DataEmissaoFinal)); } }

        private ObservableCollection<ClienteDTO> clientes = null!;
        public ObservableCollection<ClienteDTO> Clientes { get => clientes; set { clientes = value; RaisePropertyChanged(nameof(Clientes)); } }

        private ObservableCollection<FuncionarioDTO> funcionarios = null!;
        public ObservableCollection<FuncionarioDTO> Funcionarios { get => funcionarios; set { funcionarios = value; RaisePropertyChanged(nameof(Funcionarios)); } }

        private ClienteDTO? selectedCliente;
        public ClienteDTO? SelectedCliente
        {
            get => selectedCliente;
            // Any assignment, including null from clearing SearchCliente, reruns Search, so
            // IdCliente follows the current value.
            set
            {
                selectedCliente = value;
                Search();
                RaisePropertyChanged(nameof(SelectedCliente));
            }
        }

        private FuncionarioDTO? selectedFuncionario;
        public FuncionarioDTO? SelectedFuncionario
        {
            get => selectedFuncionario;
            // Any assignment, including null from clearing SearchFuncionario, reruns Search, so
            // IdFuncionario follows the current value.
            set
            {
                selectedFuncionario = value;
                Search();
                RaisePropertyChanged(nameof(SelectedFuncionario));
            }
        }

        private string searchCliente = null!;
        public string SearchCliente
        {
            get => searchCliente;
            // Only a changed value starts the unawaited cliente lookup and the main Search, so
            // Clientes may update after that search has begun. Blank text also clears
            // SelectedCliente, whose setter searches as well, so that path runs Search twice. The
            // change notification is raised even for an unchanged value.
            set
            {
                if (value != searchCliente)
                {
                    searchCliente = value;

                    _ = SearchClientes();

                    if (string.IsNullOrWhiteSpace(value))
                        SelectedCliente = null;

                    Search();
                }
                RaisePropertyChanged(nameof(SearchCliente));
            }
        }

        private string searchFuncionario = null!;
        public string SearchFuncionario
        {
            get => searchFuncionario;
            // Mirrors SearchCliente for funcionários: a change starts the unawaited lookup, and
            // blank text clears SelectedFuncionario with its own extra Search. The notification is
            // raised on every assignment.
            set
            {
                if (value != searchFuncionario)
                {
                    searchFuncionario = value;

                    _ = SearchFuncionarios();

                    if (string.IsNullOrWhiteSpace(value))
                        SelectedFuncionario = null;

                    Search();
                }
                RaisePropertyChanged(nameof(SearchFuncionario));
            }
        }
    }
}
